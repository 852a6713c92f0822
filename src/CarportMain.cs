/*
 * Runs the garage screen. On wake it builds a list of gift-offer ids from unlock flags in
 * PlayerPrefs and Global.maps, pops one offer at random through GiftPanel, and shows up to two
 * offer buttons with backgrounds taken from giftBgs. Every purchase goes through the static
 * purchaseId: Awake, OpenGift1 or OpenGift2 sets it before handing BuyCar to GiftPanel as the
 * confirm callback, and BuyCar reads it to decide what to unlock. NOS items cost coins, and when
 * coins run short CoinPopupPanel grants a random coin reward. CarportShow is the base that hides
 * the previous screen and shows its own.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CarportMain : CarportShow
{
	public GameObject backButtton;
	public GameObject okButton;
	public GameObject buyButton;
	public GameObject carportUI, upgradeUI, driverUI, chooseMapUI,contactUs;
	public UILabel coin, nos1num, nos2num;
	public GameObject gift1;
	public GameObject gift2;
	public UITexture giftBg1;
	public UITexture giftBg2;
	/// <summary>
	/// Indexed by gift id minus 2, so ids 2 to 5 need at least four textures.
	/// </summary>
	public Texture2D[] giftBgs;
	private int curGiftIndex1;
	private int curGiftIndex2;
	/// <summary>
	/// Static and shared between the code that opens an offer and BuyCar, which runs later as the
	/// panel's callback and only sees this value.
	/// </summary>
	public static int purchaseId;

	

	/// <summary>
	/// Candidate gift ids; each one is added only while the content it unlocks is still missing.
	/// </summary>
	List<int> giftIndex = new List<int>();

	void Awake()
	{				
		UIEventListener.Get(backButtton).onClick = backButtonClick;
		UIEventListener.Get(okButton).onClick = okButtonClick;
		UIEventListener.Get(buyButton).onClick = buyButtonPress;

		giftIndex.Clear();
		if (Global.maps[15] < 1) {
			giftIndex.Add (2);
		}
		if (PlayerPrefs.GetInt ("car8") == 0) {
			giftIndex.Add (3);
		}
		if (PlayerPrefs.GetInt ("car2") == 0) {
			giftIndex.Add (4);
		}
		// Id 5 is a bundle of cars 3 to 7 and stays on offer while any one of them is missing.
		if (PlayerPrefs.GetInt ("car3") == 0 || 
			PlayerPrefs.GetInt ("car4") == 0 || 
			PlayerPrefs.GetInt ("car5") == 0 || 
			PlayerPrefs.GetInt ("car6") == 0 || 
			PlayerPrefs.GetInt ("car7") == 0) {
			giftIndex.Add (5);
		}

		if (giftIndex.Count >= 1) {
			// Random.Range with ints excludes the upper bound, so with Count 3 the index is 0 to
			// 2. This popup pick is made apart from the two button picks below.
			purchaseId = giftIndex[UnityEngine.Random.Range (0, giftIndex.Count)];
			GiftPanel.OpenGiftPanel (purchaseId, BuyCar, null);
		}
		if (giftIndex.Count >= 2) {
			curGiftIndex1 = giftIndex[UnityEngine.Random.Range (0, giftIndex.Count)];
			// Taking the first pick out of the list means the second button always shows a
			// different id; with {3,5}, picking 5 leaves {3}, so the second is 3.
			giftIndex.Remove (curGiftIndex1);
			curGiftIndex2 = giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)];

			// Subtracting 2 maps ids 2 to 5 onto texture slots 0 to 3.
			giftBg1.mainTexture = giftBgs[curGiftIndex1 - 2];
			giftBg2.mainTexture = giftBgs[curGiftIndex2 - 2];
		} else if (giftIndex.Count == 1) {
			curGiftIndex1 = giftIndex [UnityEngine.Random.Range (0, giftIndex.Count)];
			giftBg1.mainTexture = giftBgs[curGiftIndex1 - 2];
			gift2.SetActive (false);
		} else {
			gift1.SetActive (false);
			gift2.SetActive (false);
		}
		coin.text = Global.money.ToString();
		nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
		nos2num.text = "x" + PlayerPrefs.GetInt ("nos2");
		contactUs.SetActive (AndroidInterface.contactUsControl);
	}

	void Start ()
	{
		show (null);
	}

	public void OpenGift1()
	{
		purchaseId = curGiftIndex1;
		GiftPanel.OpenGiftPanel(curGiftIndex1, BuyCar, null);
	}

	public void OpenGift2()
	{
		purchaseId = curGiftIndex2;
		GiftPanel.OpenGiftPanel(curGiftIndex2, BuyCar, null);
	}

	/// <summary>
	/// Unlocks whatever purchaseId names; any other id does nothing. Setting the flag to 1 stops
	/// Awake from offering that gift again, and the hasCar check keeps ownCarList free of duplicate
	/// entries; each key number is one above the car index it adds (car8 adds 7).
	/// </summary>
	public void BuyCar()
	{
		switch (purchaseId) {
		case 2:
			Global.UnlockAllRank ();
			Global.save ("race_car");
			break;
		case 3:
			PlayerPrefs.SetInt ("car8", 1);
			if (!CarShop.hasCar (7)) Global.ownCarList.Add (new int[]{ 7, 1 });
			break;
		case 4:
			PlayerPrefs.SetInt ("car2", 1);
			if (!CarShop.hasCar (1)) Global.ownCarList.Add (new int[]{ 1, 1 });
			break;
		case 5:
			

			PlayerPrefs.SetInt ("car3", 1);
			if (!CarShop.hasCar (2)) Global.ownCarList.Add (new int[]{ 2, 1 });
			PlayerPrefs.SetInt ("car4", 1);
			if (!CarShop.hasCar (3)) Global.ownCarList.Add (new int[]{ 3, 1 });
			PlayerPrefs.SetInt ("car5", 1);
			if (!CarShop.hasCar (4)) Global.ownCarList.Add (new int[]{ 4, 1 });
			PlayerPrefs.SetInt ("car6", 1);
			if (!CarShop.hasCar (5)) Global.ownCarList.Add (new int[]{ 5, 1 });
			PlayerPrefs.SetInt ("car7", 1);
			if (!CarShop.hasCar (6)) Global.ownCarList.Add (new int[]{ 6, 1 });
			break;
		default:
			break;
		}
	}

	
	public void BuyNOS1()
	{
		// Each NOS1 costs 500 coins; the counter lives in PlayerPrefs and the label is reread from
		// there after the increment.
		if (Global.money >= 500) {
			Global.money -= 500;
			coin.text = Global.money.ToString();
			int num = PlayerPrefs.GetInt ("nos1");
			num++;
			PlayerPrefs.SetInt ("nos1", num);
			nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
			Global.save ("race_car");
		} else {
			CoinPopupPanel.OpenCoinPopupPanel(() =>
				{
					// Roll 1 to 100: 1–30 gives 10000–20000, 31–60 gives 20001–50000, 61–90 gives
					// 50001–70000, 91–98 gives 70001–90000, and only 99–100 falls through to
					// 90001–100000.
					int rand = UnityEngine.Random.Range (1, 101);
					int coinNumber = 0;
					if (rand >= 1 && rand <= 30) {
						coinNumber = UnityEngine.Random.Range (10000, 20001);
					} else if (rand >= 31 && rand <= 60) {
						coinNumber = UnityEngine.Random.Range (20001, 50001);
					} else if (rand >= 61 && rand <= 90) {
						coinNumber = UnityEngine.Random.Range (50001, 70001);
					} else if (rand >= 91 && rand <= 98) {
						coinNumber = UnityEngine.Random.Range (70001, 90001);
					} else {
						coinNumber = UnityEngine.Random.Range (90001, 100001);
					}
					// A flat 5000 is added on top; a roll of 45 yields 20001–50000 plus 5000, so
					// 25001–55000 in all.
					Global.money += coinNumber+5000;
					coin.text = Global.money.ToString ();
					Global.save ("race_car");
				});
		}
	}

	/// <summary>
	/// The flag is cleared as soon as it is seen, so one request causes one label refresh.
	/// </summary>
	private void UpdateNos1Count()
	{
		if (Global.needUpdateNosCount) {
			Global.needUpdateNosCount = false;
			nos1num.text = "x" + PlayerPrefs.GetInt ("nos1");
		}
	}

	/// <summary>
	/// Same flow as BuyNOS1, but costs 1000 coins and uses the nos2 key, with the same reward table
	/// when coins are short.
	/// </summary>
	public void BuyNOS2()
	{
		if (Global.money >= 1000) {
			Global.money -= 1000;
			coin.text = Global.money.ToString ();
			int num = PlayerPrefs.GetInt ("nos2");
			num++;
			PlayerPrefs.SetInt ("nos2", num);
			nos2num.text = "x" + PlayerPrefs.GetInt ("nos2");
			Global.save ("race_car");
		} else {
			CoinPopupPanel.OpenCoinPopupPanel(() =>
				{
					int rand = UnityEngine.Random.Range (1, 101);
					int coinNumber = 0;
					if (rand >= 1 && rand <= 30) {
						coinNumber = UnityEngine.Random.Range (10000, 20001);
					} else if (rand >= 31 && rand <= 60) {
						coinNumber = UnityEngine.Random.Range (20001, 50001);
					} else if (rand >= 61 && rand <= 90) {
						coinNumber = UnityEngine.Random.Range (50001, 70001);
					} else if (rand >= 91 && rand <= 98) {
						coinNumber = UnityEngine.Random.Range (70001, 90001);
					} else {
						coinNumber = UnityEngine.Random.Range (90001, 100001);
					}
					Global.money += coinNumber + 5000;
					coin.text = Global.money.ToString ();
					Global.save ("race_car");
				});
		}
	}

	public void backButtonClick (GameObject button)
	{
		SingletonMonoBehaviour<AndroidInterface>.Get().Quit();
	}

	public void okButtonClick (GameObject button)
	{
		carportUI.SetActive(false);
		chooseMapUI.SetActive(true);
	}

	/// <summary>
	/// Hands "CarShop" to Global.setRank.
	/// </summary>
	public void buyButtonPress (GameObject button)
	{
		Global.setRank("CarShop");
	}

	/// <summary>
	/// Passing this as last lets the base show hide the carport and record it in lastUI.
	/// </summary>
	void upgradeButtonPress (GameObject button)
	{
		upgradeUI.GetComponent<CarportShow>().show(this);
	}

	void driveButtonPress(GameObject button)
	{
		driverUI.GetComponent<CarportShow>().show(this);
	}


	/// <summary>
	/// Does not call the base, so lastUI stays unset and only the two child panels are toggled.
	/// </summary>
	public override void show (CarportShow last)
	{
		carportUI.SetActive (true);
		chooseMapUI.SetActive (false);
	}

	public void Quit(){
		SingletonMonoBehaviour<AndroidInterface>.Get().Quit ();
	}
}



/// <summary>
/// Base for swappable screens: show hides the screen it came from, keeps it in lastUI, and
/// activates its own GameObject.
/// </summary>
public class CarportShow : MonoBehaviour
{
	protected CarportShow lastUI;
	public virtual void show (CarportShow last)
	{
		// With a null last, nothing is hidden and only this screen is activated.
		if (last != null) {
			lastUI = last;
			last.gameObject.SetActive (false);
		}
		this.gameObject.SetActive (true);
	}
}
