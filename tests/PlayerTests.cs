/*
 * Tests each player action once, from start to finish. Every test starts from a fresh save through
 * NewPlayer and drives the game with text commands, each naming an object and a method. Each then
 * checks labels, shown objects, Global and GameManager state, and PlayerPrefs. Engine and game
 * state are static and shared, and Play turns off parallel runs, so every test begins with
 * NewPlayer rather than counting on test order. A level change requested by a button is only
 * queued, so checks on the loaded level come after a wait. Ad rewards are completed by
 * AndroidHost.ReportWatched after the command that asks for one.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One short test for each thing that a player can do, run through the levels and commands of the start.</summary>
public class PlayerTests
{
    [Fact]
    public void Garage()
    {
        // A save with no keys has no coins or boosts, so the labels read 0 and x0, and the gift
        // panel is open at start.
        NewPlayer();
        Assert.Equal("0", Text("coin"));
        Assert.Equal("x0", Text("nos1num"));
        Assert.True(Shown("GiftPanel") && Shown("gift1") && Shown("gift2"));
        Run("GiftPanel Close", "okButton OnClick");
        Assert.True(Shown("chooseMapUI") && !Shown("carportUI"));
        Run("CarportMain upgradeButtonPress");
        Assert.True(Shown("upgradeUI") && !Shown("CarportMain"));
        // Each NewPlayer restarts in the garage, so the shop button and the quit button are both
        // checked from a fresh start.
        NewPlayer();
        Run("buyButton OnClick", "wait 0.1");
        Assert.Equal("CarShop", Application.loadedLevelName);
        NewPlayer();
        Run("backButtton OnClick");
        // Quitting only sets Engine.quit for the host, so the test reads that flag.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void BoostsCostCoins()
    {
        NewPlayer();
        // Money is set to 1500 directly, so a coin label of 0 afterwards shows the two boosts
        // together cost exactly 1500.
        Global.money = 1500;
        Run("CarportMain BuyNOS1", "CarportMain BuyNOS2");
        Assert.Equal("x1", Text("nos1num"));
        Assert.Equal("x1", Text("nos2num"));
        Assert.Equal("0", Text("coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("nos2"));
    }

    [Fact]
    public void GiftBundleGrantedByWatchedAd()
    {
        NewPlayer("car2", "car8");
        Run("GiftPanel Close", "CarportMain OpenGift1", "GiftPanel Buy");
        AndroidHost.ReportWatched();
        Assert.False(Shown("GiftPanel") || Global.popupIsOpenning);
        // Either effect of the bundle passes the test: map 15 set to 1, or eight cars owned.
        Assert.True(Global.maps[15] == 1 || Global.ownCarList.Count == 8);
    }

    [Fact]
    public void CoinRewardByWatchedAd()
    {
        NewPlayer();
        // A new save has no coins, so BuyNOS2 leaves the coin popup open to press Buy on.
        Run("CarportMain BuyNOS2", "CoinPopupPanel Buy");
        AndroidHost.ReportWatched();
        // The reward amount varies, so only its range is checked, along with the label showing the
        // new total.
        Assert.InRange(Global.money, 15000, 105000);
        Assert.Equal(Global.money.ToString(), Text("coin"));
        Assert.False(Shown("CoinPopupPanel"));
    }

    [Fact]
    public void CarShopBrowsesAndDrives()
    {
        NewPlayer("car2");
        Run("buyButton OnClick", "wait 0.1", "CarShop rightButtonPress", "wait 0.5");
        Assert.Equal("野马-GT", Text("carName"));
        Assert.Equal("165/", Text("curSpeed"));
        Assert.Equal("立即驾驶", Text("unlocklabel"));
        Run("CarShop rightButtonPress", "wait 0.5");
        Assert.Equal("解锁", Text("unlocklabel"));
        Run("CarShop buyButtonClick");
        Assert.True(Shown("GiftPanel"));
        // Asking to unlock a car that is not owned opens the gift panel with purchaseId 5 instead
        // of buying the car.
        Assert.Equal(5, CarportMain.purchaseId);
        // Stepping back to the owned car and pressing buy drives it: the garage loads with
        // curCarIndex 1.
        Run("GiftPanel Close", "CarShop leftButtonPress", "wait 0.5", "CarShop buyButtonClick", "wait 0.1");
        Assert.Equal("CarPort", Application.loadedLevelName);
        Assert.Equal(1, Global.curCarIndex);
    }

    [Fact]
    public void MapChoiceStartsOpenRank()
    {
        NewPlayer();
        // Rank 1 is not open on a new save, so pressing it leaves the garage loaded, while rank 0
        // loads Track1.
        Run("okButton OnClick", "chooseMapUI press 1", "wait 0.1");
        Assert.Equal("CarPort", Application.loadedLevelName);
        Run("chooseMapUI press 0", "wait 0.1");
        Assert.Equal("Track1", Application.loadedLevelName);
    }

    [Fact]
    public void RaceRunsToResults()
    {
        NewPlayer();
        // The countdown labels change a second apart: label3 at 0.5 s, label2 one second later,
        // and labelGo with gameBegin after two more.
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1", "wait 0.5");
        Assert.True(Shown("label3"));
        Run("wait 1");
        Assert.True(Shown("label2") && !Shown("label3"));
        Run("wait 2");
        Assert.True(Shown("labelGo") && GameManager.gameBegin);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("coin").Length);
        Assert.True(Shown("fance0") && !Shown("fance1"));
        Run("wait 20");
        Assert.Equal("2", Text("round"));
        Run("wait 3");
        Assert.True(Shown("finish0"));
        Run("wait 40");
        Assert.True(Shown("gameOverUI"));
        Assert.Equal("jiangbei0", GameObject.Find("jiangbei").GetComponent<UISprite>().spriteName);
        // The prize is 500 plus 10 per coin eaten, so eating 3 coins gives 530.
        Assert.Equal(500 + 10 * GameManager.eatCoinNum, Global.money);
        Assert.Equal(Player.time, Global.historys[0]);
        // Rank 0 becomes 2 and rank 1 opens as 1, and the saved string begins with the money
        // followed by these map values.
        Assert.Equal(new[] { 2, 1 }, Global.maps.Take(2));
        Assert.StartsWith(Global.money + ";2,1,", PlayerPrefs.GetString("race_car"));
    }

    [Fact]
    public void HudSteersSwitchesCameraPausesAndBoosts()
    {
        NewPlayer();
        PlayerPrefs.SetInt("nos1", 1);
        // Six seconds covers the countdown, so the steering input acts on a running race.
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1", "wait 6", "\"UI Root\" ButtonLeftPress true", "wait 0.5");
        Assert.True(Player.offsetX < 0);
        Assert.NotEqual("0", Text("speed_num"));
        Run("\"UI Root\" ButtonCameraClick");
        Assert.Equal(0.1f, GameObject.Find("MainCamera").GetComponent<MyCamera>().distance);
        Assert.False(Player.GetComponentsInChildren<MeshRenderer>()[0].enabled);
        Run("\"UI Root\" Nos1");
        Assert.Equal("x0", Text("nos1num"));
        // Using the one stored boost drops its count to x0 and sets nos1Time to 5.
        Assert.Equal(5f, Player.nos1Time);
        Run("\"UI Root\" ButtonPauseClick");
        float time = Player.time;
        Run("wait 1");
        Assert.True(Shown("pauseUI"));
        // While paused, a second of waiting leaves Player.time unchanged.
        Assert.Equal(time, Player.time);
    }

    [Fact]
    public void ItemsTakeEffect()
    {
        NewPlayer();
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1");
        GameObject role = GameManager.role;
        // Items 1, 2, 3, 5 and 6 are applied directly through GameManager.useItem, without
        // commands.
        foreach (int item in new[] { 1, 2, 3, 5, 6 }) GameManager.useItem(role, item);
        Car car = role.GetComponent<Car>();
        Assert.Equal(new[] { 5f, 10f, 5f, 5f }, new[] { car.highSpeedTime, car.superTime, car.nos1Time, car.nos2Time });
        Assert.True(role.transform.Find("defend").gameObject.activeSelf);
        Assert.True(Shown("missile(Clone)"));
    }

    [Fact]
    public void CrashOffersRevive()
    {
        NewPlayer();
        // Each crash opens the revive popup: a watched ad revives and unpauses, Continue unpauses,
        // and GiveUp ends the race with no trophy.
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1", "wait 6", "GameManager Crash", "RebornPopupPanel Reborn");
        AndroidHost.ReportWatched();
        Assert.True(GameManager.isReborn && !GameManager.isPaused && !Shown("RebornPopupPanel"));
        Run("GameManager Crash", "RebornPopupPanel Continue");
        Assert.False(GameManager.isPaused);
        Run("GameManager Crash", "RebornPopupPanel GiveUp", "wait 0.1");
        Assert.True(Shown("gameOverUI") && !Shown("jiangbei"));
        Assert.Equal("重玩", Text("nextOrRestar"));
    }

    [Fact]
    public void ResultsLeadOnOrBack()
    {
        NewPlayer("car2", "car3", "car8");
        Race(0);
        Assert.Equal("下一关", Text("nextOrRestar"));
        Run("gameOverUI press 2", "wait 0.1");
        Assert.Equal(1, Global.rankIndex);
        Assert.Equal(1, Global.pathIndex);
        // Giving up and then pressing 1 shows the gift panel first, and closing it returns to the
        // garage.
        Run("GameManager Crash", "RebornPopupPanel GiveUp", "wait 0.1", "gameOverUI press 1", "wait 0.1");
        Assert.True(Shown("GiftPanel"));
        Run("GiftPanel Close", "wait 0.1");
        Assert.Equal("CarPort", Application.loadedLevelName);
        Race(1);
        Run("gameOverUI press 0");
        AndroidHost.ReportWatched();
        Assert.Equal(Enumerable.Range(0, 8), Global.ownCarList.Select(c => c[0]).OrderBy(i => i));
    }

    [Fact]
    public void ProgressLastsAcrossStarts()
    {
        NewPlayer();
        Race(0);
        int money = Global.money;
        float best = Global.historys[0];
        // Restart reloads Global from PlayerPrefs, so coins, best time, map states and the three
        // stars of rank 0 must come through it.
        Restart();
        Assert.Equal(money.ToString(), Text("coin"));
        Assert.Equal(best, Global.historys[0]);
        Assert.Equal(new[] { 2, 1, 0 }, Global.maps.Take(3));
        Assert.Equal(3, Global.history_stars[0]);
    }

    [Fact]
    public void RulerDrawsItsLineWhenSelected()
    {
        NewPlayer();
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1");
        // Output captures the console while the command runs, so the assertion reads the line the
        // stub Gizmos prints.
        Assert.Contains("line (0.00, 0.00, 0.00) to (1.00, 1.00, 1.00) in RGBA(1, 0, 0, 1)", Output("Ruler OnDrawGizmosSelected"));
    }
}
