/*
 * Groups xUnit tests by area, including garage offers, ad rewards, the car shop, races, items and
 * starting progress. Every test begins with NewPlayer, then drives the game through Run command
 * strings or direct static calls. It then asserts on shared static state in Global, GameManager,
 * CarportMain, PlayerPrefs and scene objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules and error paths that the screens and the race rest on, by part.</summary>
public class GarageRules
{
    [Fact]
    public void OwnedBundlesAreNotOffered()
    {
        // Enumerable.Range(2, 7) yields 2 through 8, so the player owns car2 to car8 besides the
        // starting car.
        NewPlayer(Enumerable.Range(2, 7).Select(i => "car" + i).ToArray());
        Assert.Equal("gift2", GameObject.Find("giftBg").GetComponent<UITexture>().mainTexture.name);
        Assert.Equal("gift2", GameObject.Find("giftBg1").GetComponent<UITexture>().mainTexture.name);
        Assert.False(Shown("gift2"));
    }

    [Fact]
    public void BoostShortOfCoinsOffersCoinsAndSpendsNothing()
    {
        NewPlayer();
        // 400 coins goes in before BuyNOS1, so the test expects the coin popup while money stays
        // 400 and nos1 stays 0.
        Global.money = 400;
        Run("CarportMain BuyNOS1");
        Assert.True(Shown("CoinPopupPanel"));
        Assert.Equal(400, Global.money);
        Assert.Equal(0, PlayerPrefs.GetInt("nos1"));
    }
}

public class RewardRules
{
    [Fact]
    public void WatchedAdForBundle5GrantsCars3To7()
    {
        NewPlayer("car2", "car8");
        Global.UnlockAllRank();
        // Saving and restarting makes the ad grant run on reloaded state.
        Global.save("race_car");
        Restart();
        Run("GiftPanel Buy");
        AndroidHost.ReportWatched();
        // The owned entries are car1, car2 and car8 (first elements 0, 1 and 7). Granting car3 to
        // car7 adds 2 to 6, which yields all of 0 through 7.
        Assert.Equal(Enumerable.Range(0, 8), Global.ownCarList.Select(c => c[0]).OrderBy(i => i));
        // Enumerable.Range(3, 5) covers car3 through car7.
        Assert.All(Enumerable.Range(3, 5), i => Assert.Equal(1, PlayerPrefs.GetInt("car" + i)));
    }

    [Fact]
    public void UnwatchedAdGrantsNothing()
    {
        NewPlayer();
        // Nothing is watched, so each of the three purchases must leave ownership and money
        // unchanged with both panels still open.
        string output = Output("GiftPanel Buy", "CarportMain BuyNOS1", "CoinPopupPanel Buy");
        Assert.Contains("none watched", output);
        Assert.Single(Global.ownCarList);
        Assert.Equal(0, Global.money);
        Assert.True(Shown("GiftPanel") && Shown("CoinPopupPanel"));
    }
}

public class CarShopRules
{
    [Fact]
    public void BrowsingLeftWrapsToCar8AndItsAdGrantsCar8()
    {
        NewPlayer();
        Run("buyButton OnClick", "wait 0.1");
        // purchaseId is set to 4, yet the grant lands on car8, the car shown after one left press
        // from the first car.
        CarportMain.purchaseId = 4;
        Run("CarShop leftButtonPress", "wait 0.5", "GiftPanel Buy");
        Assert.Equal("兰博基尼-雷文顿", Text("carName"));
        AndroidHost.ReportWatched();
        Assert.Equal(1, PlayerPrefs.GetInt("car8"));
        Assert.Equal(0, PlayerPrefs.GetInt("car2"));
    }

    [Fact]
    public void PressWhileStandTurnsIsIgnored()
    {
        NewPlayer();
        // The second right press comes 0.1 s after the first, while the stand still turns. Only
        // one step shows after the final wait.
        Run("buyButton OnClick", "wait 0.1", "CarShop rightButtonPress", "wait 0.1", "CarShop rightButtonPress", "wait 1");
        Assert.Equal("野马-GT", Text("carName"));
    }
}

public class RaceRules
{
    [Fact]
    public void FinishOutsideTopThreeEarnsNothingAndReplays()
    {
        NewPlayer();
        Global.UnlockAllRank();
        Race(15);
        Assert.Equal(0, GameManager.starLevel);
        Assert.Equal(0, Global.money);
        // maps values here are 0 for a locked rank, 1 for an open one and 2 after a three-star
        // win.
        Assert.Equal(1, Global.maps[15]);
        // Press 2 after a loss keeps rankIndex at 15 and loads the same track.
        Run("gameOverUI press 2", "wait 0.1");
        Assert.Equal("Track4", Application.loadedLevelName);
        Assert.Equal(15, Global.rankIndex);
    }

    [Fact]
    public void BestTimeIsKeptOnlyWhenLower()
    {
        NewPlayer();
        // A stored best of 1 s is lower than this race's time, so it stays and isHistory is false.
        Global.historys[0] = 1f;
        Race(0);
        Assert.Equal(1f, Global.historys[0]);
        Assert.False(GameManager.isHistory);
    }

    [Fact]
    public void WinningLastRankUnlocksNothingAndEndsAtMainMenu()
    {
        NewPlayer("car8");
        // curCarIndex is zero-based, so 7 selects car8.
        PlayerPrefs.SetInt("curCarIndex", 7);
        Global.UnlockAllRank();
        Global.save("race_car");
        Restart();
        Race(15);
        Assert.Equal(3, GameManager.starLevel);
        Assert.Equal(2, Global.maps[15]);
        Run("gameOverUI press 2", "wait 0.1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void LockedNextRankDoesNothing()
    {
        NewPlayer();
        Race(0);
        // Rank 1 is locked after the race, so press 2 finds the next rank closed.
        Global.maps[1] = 0;
        Run("gameOverUI press 2", "wait 0.1");
        Assert.True(Shown("gameOverUI"));
        Assert.Equal(0, Global.rankIndex);
    }

    [Fact]
    public void SteeringStaysOnTheRoad()
    {
        NewPlayer();
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1", "wait 4", "\"UI Root\" ButtonRightPress true", "wait 5");
        // Steering right for 5 s stops at the road edge, Car.halfRoad.
        Assert.Equal(Car.halfRoad, Player.offsetX);
    }
}

public class ItemRules
{
    [Fact]
    public void MissileHitsTheCarAheadButNotAShield()
    {
        NewPlayer();
        Run("okButton OnClick", "chooseMapUI press 0", "wait 0.1", "wait 20");
        Car rival = GameManager.cars[1];
        Assert.True(Player.distance > rival.distance);
        // After 20 s the player leads, so the rival's item 2 hits the player and no rival.
        GameManager.useItem(rival.gameObject, 2);
        Run("wait 4");
        Assert.True(Player.injureTime > 0);
        Assert.All(GameManager.cars.Skip(1), c => Assert.Equal(0f, c.injureTime));
        Assert.False(Shown("missile(Clone)"));

        // Item 3 on the player blocks the next missile. The defend child is inactive after 10 more
        // seconds.
        GameManager.useItem(Player.gameObject, 3);
        GameManager.useItem(rival.gameObject, 2);
        Run("wait 4");
        Assert.Equal(0f, Player.injureTime);
        Assert.False(Shown("missile(Clone)"));
        Run("wait 10");
        Assert.False(Player.transform.Find("defend").gameObject.activeSelf);
    }
}

public class ProgressRules
{
    [Fact]
    public void NewPlayerOwnsCar1AndRank0Alone()
    {
        NewPlayer();
        Assert.Equal(new[] { 0 }, Global.ownCarList.Select(c => c[0]));
        Assert.Equal(1, PlayerPrefs.GetInt("car1"));
        Assert.Equal(new[] { 1, 0 }, Global.maps.Take(2));
    }
}
