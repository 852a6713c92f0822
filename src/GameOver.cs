/*
 * Fills in the result screen when it appears and handles its buttons. Start reads starLevel from
 * GameManager to choose the win or lose title, trophy and button text, picks at random one car
 * gift the player lacks, and shows the race time, money and coins. curGiftIndex is shared state: 0
 * means no gift, and it is cleared once a gift is claimed, which also changes what back_click
 * does. press maps a UI index to the same handlers the buttons use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameOver : MonoBehaviour
{
    public GameObject button_back;
    public GameObject button_next;
    public UISprite jiangbei;
    public UISprite title;

    public UILabel time;
    public UILabel label_money;
    public UILabel label_eat;

    public UILabel nextOrRestar;
    public UISprite historyIcon;
    public GameObject noBoxText;

    public UITexture giftBg;
    public GameObject buyBtn;

    public Texture2D[] giftBgs;

    private int curGiftIndex = 0;

    private int level;

    List<int> giftIndex = new List<int>();

    void Awake()
    {

    }

    /// <summary>
    /// 0 opens the gift, 1 goes back, 2 goes to the next or the same race; other values do nothing.
    /// </summary>
    public void press(int index)
    {
        switch (index)
        {
            case 0:
                OpenGift();
                break;
            case 1:
                this.back_click(null);
                break;
            case 2:
                this.next_click(null);
                break;
        }
    }

	//-------------------------------------------
	void Start()
	{
        SingletonMonoBehaviour<AndroidInterface>.Get().LevelFinish();
		level = GameManager.starLevel;
        // Hides the finish object that GameUI shows on the last lap.
        GameManager.me.finish[Global.pathIndex].SetActive(false);
        if (level == 0)
        {
            jiangbei.gameObject.SetActive(false);
            nextOrRestar.text = "重玩";
            noBoxText.SetActive(true);
            title.spriteName = "lose";
        }
        else
        {
            jiangbei.gameObject.SetActive(true);
            nextOrRestar.text = "下一关";
            noBoxText.SetActive(false);
            title.spriteName = "youwin";
            // Three stars show jiangbei0 and one star jiangbei2.
            switch (level)
            {
                case 1:
                    jiangbei.spriteName = "jiangbei2";
                    break;
                case 2:
                    jiangbei.spriteName = "jiangbei1";
                    break;
                case 3:
                    jiangbei.spriteName = "jiangbei0";
                    break;
            }
        }
        giftIndex.Clear();
        // A gift id is added when its PlayerPrefs key reads 0: 5 if any of car3 to car7 is 0, 4
        // for car2, 3 for car8.
        if (PlayerPrefs.GetInt("car3") == 0 || PlayerPrefs.GetInt("car4") == 0 || PlayerPrefs.GetInt("car5") == 0 || PlayerPrefs.GetInt("car6") == 0 || PlayerPrefs.GetInt("car7") == 0) //五台赛车中有一台未购买
        {
            giftIndex.Add(5);
        }
        if (PlayerPrefs.GetInt("car2") == 0)
        {
            giftIndex.Add(4);
        }
        if (PlayerPrefs.GetInt("car8") == 0)
        {
            giftIndex.Add(3);
        }
        // One candidate is drawn at random; with none, the gift is 0 and its picture and buy
        // button are hidden. giftBgs is counted from gift 3, so gift 5 uses giftBgs[2].
        curGiftIndex = giftIndex.Count == 0 ? 0 : giftIndex[UnityEngine.Random.Range(0, giftIndex.Count)];
        if (curGiftIndex == 0)
        {
            giftBg.gameObject.SetActive(false);
            buyBtn.SetActive(false);
        }
        else
        {
            giftBg.mainTexture = giftBgs[curGiftIndex - 3];
        }
		int min, sec, m_sec;
		// Same formatter as the HUD: minutes, seconds and hundredths.
		GameUI.formatTime(GameUI.me.role.time,out min, out sec, out m_sec);
		this.time.text = min.ToString("00") +":"+ sec.ToString("00")+"."+m_sec.ToString("00");
        this.label_money.text = Global.money.ToString();
        this.label_eat.text = GameManager.eatCoinNum.ToString();
        this.title.MakePixelPerfect();
    }

    public void OpenGift()
    {
        // The car is granted only in the ad callback; clearing curGiftIndex then hides the offer
        // and stops back_click from opening the gift panel.
        SingletonMonoBehaviour<AndroidInterface>.Get().PlayAd(()=>{
            BuyCar();
            curGiftIndex = 0;
            giftBg.gameObject.SetActive(false);
            buyBtn.SetActive(false);
		});
    }

    /// <summary>
    /// Grants the cars for curGiftIndex by setting their PlayerPrefs keys and adding owned entries
    /// at level 1; gift 5 skips cars already owned, gifts 3 and 4 add without checking, and 0
    /// grants nothing.
    /// </summary>
    public void BuyCar()
    {
        switch (curGiftIndex)
        {
            case 3:
                PlayerPrefs.SetInt("car8", 1);
                Global.ownCarList.Add(new int[] { 7, 1 });
                break;
            case 4:
                PlayerPrefs.SetInt("car2", 1);
                Global.ownCarList.Add(new int[] { 1, 1 });
                break;
            case 5:
                PlayerPrefs.SetInt("car3", 1);
                if (!CarShop.hasCar(2)) Global.ownCarList.Add(new int[] { 2, 1 });
                PlayerPrefs.SetInt("car4", 1);
                if (!CarShop.hasCar(3)) Global.ownCarList.Add(new int[] { 3, 1 });
                PlayerPrefs.SetInt("car5", 1);
                if (!CarShop.hasCar(4)) Global.ownCarList.Add(new int[] { 4, 1 });
                PlayerPrefs.SetInt("car6", 1);
                if (!CarShop.hasCar(5)) Global.ownCarList.Add(new int[] { 5, 1 });
                PlayerPrefs.SetInt("car7", 1);
                if (!CarShop.hasCar(6)) Global.ownCarList.Add(new int[] { 6, 1 });
                break;
				
        }
    }

    private int getMoney(int level)
    {
        if (level > 0)
        {
            return Global.rankInfos[Global.rankIndex].money[3 - level];
        }
        else
        {
            return 0;
        }
    }

    private float getHistory()
    {
        return Global.historys[Global.rankIndex];
    }
    //返回目录
    public void back_click(GameObject button)
    {
        // On a loss with a gift still offered, leaving goes through the gift panel; its close
        // callback loads CarPort, and GiftPanel.Buy closes after the purchase, so both paths end
        // there.
        if(level==0&&curGiftIndex!=0)
        {
            GiftPanel.OpenGiftPanel(curGiftIndex, ()=> {
                BuyCar();
            },()=> {
                Global.setRank("CarPort");
            });
        }else
        {
            Global.setRank("CarPort");
        }
    }

	//下一关
	public void next_click(GameObject button)
	{
        // A loss replays the current rank; a win on the last rank returns to the main menu;
        // otherwise the next rank loads only if unlocked, and a locked one leaves the screen as it
        // is.
        if (level == 0)
        {
            Global.setRank(Global.curRank);
            return;
        }
        if (Global.rankIndex == Global.rankCount - 1)
        {
            Global.setRank("MainMenu");
            return;
        }
		if (!Global.isRankLocked(Global.rankIndex + 1))
		{
			Global.rankIndex++;
			Global.pathIndex=Global.rankInfos [Global.rankIndex].pathIndex;
			Global.setRank(Global.rankInfos [Global.rankIndex].sceneName);
		}
	}
}
