/*
 * Runs a car showroom screen. On wake it makes one hidden copy of each car prefab, then shows the
 * car at the current index on a booth and fills the labels from Global.carInfos. The left and
 * right presses step that index with wraparound and replay the booth animation. Ownership is read
 * from PlayerPrefs keys "car1" to "car8", where the key number is the index plus one. The buy
 * button either selects an owned car or opens a gift panel, whose BuyCar callback records
 * ownership and calls Global.setRank with "CarPort".
 */
using UnityEngine;

public class CarShop : MonoBehaviour
{
    public  UILabel carInfo;
    public UISprite icon;
    public UISprite type;
    public UISprite costIcon;
    public UILabel carName;
    public UILabel level;
    public UILabel cost;
    public UILabel curSpeed;
    public UILabel maxSpeed;
    public UILabel curA;
    public UILabel maxA;
    public UILabel curCtrl;
    public UILabel maxCtrl;
    public UILabel unlocklabel;


    /// <summary>
    /// Kept in the same order as cars and Global.carInfos, so index i names the car shown from
    /// cars[i].
    /// </summary>
    private string[] carNameList = new string[]{
          "兰博基尼-蝙蝠",
          "野马-GT",
          "道奇-挑战者",
          "克尔维特-Z06",
          "雪铁龙-GT",
          "悍马-H2",
          "法拉利-488",
          "兰博基尼-雷文顿"
    };

    /// <summary>
    /// Position in cars, carNameList and Global.carInfos, kept from 0 to Global.carInfos.Length - 1
    /// by the arrow handlers.
    /// </summary>
    int index;

    public GameObject backButtton;
    public GameObject booth;
    public GameObject arrow_left;
    public GameObject arrow_right;
    public GameObject buyCar;
    public GameObject taizi;

    /// <summary>
    /// Time since the last parameter refresh, reset to 0 in resetCarParam.
    /// </summary>
    float showTime = 0;

    public GameObject[] carsPrefab;
    GameObject[] cars;


    void Awake()
    {
        // Copies keep their prefab names and stay inactive until changeCar puts one under the
        // booth.
        cars = new GameObject[carsPrefab.Length];
        for (int i = 0; i < carsPrefab.Length; i++)
        {
            cars[i] = GameObject.Instantiate(carsPrefab[i]);
            cars[i].SetActive(false);
            cars[i].name = carsPrefab[i].name;
        }
    }

    void Start()
    {
        index = Global.curCarIndex;
        changeCar();
    }

    void Update()
    {
        // Capped, so after 30 frames of 0.02 s it stays at 0.5.
        showTime = Mathf.Min(showTime + Time.deltaTime, 0.5f);
    }

    public void buyButtonClick(GameObject button)
    {
        // Index 0 reads "car1". A nonzero value means the car is owned, so it is saved as the
        // current car.
        if (PlayerPrefs.GetInt("car" + (index + 1)) != 0)
        {
            Global.curCarIndex = index;

            PlayerPrefs.SetInt("curCarIndex", Global.curCarIndex);
            Global.setRank("CarPort");
        }
        else
        {
            // purchaseId is stored statically so the BuyCar callback knows which pack was bought.
            // Index 0 has no case, so nothing opens for it.
            switch (index)
            {
                case 7:  //雷文顿
                    CarportMain.purchaseId = 3;
                    GiftPanel.OpenGiftPanel(3, BuyCar);
                    break;
                case 1: //野马
                    CarportMain.purchaseId = 4;
                    GiftPanel.OpenGiftPanel(4, BuyCar);
                    break;
                case 2:   //ALL CARS 
                case 3: 
                case 4: 
                case 5:
                case 6:
                    CarportMain.purchaseId = 5;
                    GiftPanel.OpenGiftPanel(5, BuyCar);
                    break;
            }
        }
    }

    /// <summary>
    /// Id 3 unlocks car8 (index 7), id 4 unlocks car2 (index 1), and id 5 unlocks car3 to car7
    /// (indices 2 to 6). Each ownCarList entry is {index, 1}. Afterwards the viewed index becomes
    /// the current car.
    /// </summary>
    public void BuyCar()
    {
        switch (CarportMain.purchaseId)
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
                // hasCar skips indices already in ownCarList, so the pack adds no duplicate
                // entries.
                if (!hasCar(2)) Global.ownCarList.Add(new int[] { 2, 1 });
                PlayerPrefs.SetInt("car4", 1);
                if (!hasCar(3)) Global.ownCarList.Add(new int[] { 3, 1 });
                PlayerPrefs.SetInt("car5", 1);
                if (!hasCar(4)) Global.ownCarList.Add(new int[] { 4, 1 });
                PlayerPrefs.SetInt("car6", 1);
                if (!hasCar(5)) Global.ownCarList.Add(new int[] { 5, 1 });
                PlayerPrefs.SetInt("car7", 1);
                if (!hasCar(6)) Global.ownCarList.Add(new int[] { 6, 1 });

                break;
        }

        Global.curCarIndex = index;

        PlayerPrefs.SetInt("curCarIndex", Global.curCarIndex);
        Global.setRank("CarPort");
    }

    /// <summary>
    /// Looks for an entry in ownCarList whose first element equals index, stopping at the first
    /// match.
    /// </summary>
    public static bool hasCar(int index)
    {
        foreach (var c in Global.ownCarList)
        {
            if (c[0] == index)
            {
                return true;
            }
        }

        return false;
    }

    public void leftButtonPress(GameObject button)
    {
        // While the booth animation plays, presses are ignored, so the index cannot step twice in
        // one move.
        if (taizi.GetComponent<Animation>().isPlaying)
            return;

        index--;

        // Wraps around, for example from 0 to Global.carInfos.Length - 1.
        if (index < 0)
            index = Global.carInfos.Length - 1;

        if (PlayerPrefs.GetInt("car" + (index + 1)) == 0)
        {
            // Only locked cars at index 6 or 7 open the purchase panel here: 7 uses id 3, and 6
            // uses the pack id 5.
            if (index == 6 || index == 7)
            {
                CarportMain.purchaseId = index == 7 ? 3 : 5;
                GiftPanel.OpenGiftPanel(index == 7 ? 3 : 5, BuyCar);
            }
        }

        taizi.GetComponent<Animation>().Play();
    }

    public void rightButtonPress(GameObject button)
    {
        if (taizi.GetComponent<Animation>().isPlaying)
            return;

        // Stepping past the last car wraps back to 0.
        index++;

        if (index > Global.carInfos.Length - 1)
            index = 0;

        if (PlayerPrefs.GetInt("car" + (index + 1)) == 0)
        {
            if (index == 6 || index == 7)
            {
                CarportMain.purchaseId = index == 7 ? 3 : 5;
                GiftPanel.OpenGiftPanel(index == 7 ? 3 : 5, BuyCar);
            }
        }

        taizi.GetComponent<Animation>().Play();
    }

    public void backButtonClick(GameObject button)
    {
        Global.setRank("CarPort");
    }

    public void changeCar()
    {
        // The previous car is hidden and detached, so child 0 is always the car being shown.
        if (booth.transform.childCount > 0)
        {
            booth.transform.GetChild(0).gameObject.SetActive(false);
            booth.transform.GetChild(0).parent = null;
        }

        GameObject car = cars[index];
        car.transform.parent = booth.transform;
        car.transform.localPosition = Vector3.zero;
        car.SetActive(true);

        // The stats are always shown at level 1.
        resetCar(index, 1);
    }

    public void resetCar(int i, float lev)
    {
        Global.CarInfo info = Global.carInfos[i];
        carName.text = carNameList[i];
        icon.spriteName = info.level;
        // A car type of 2 gives the sprite "ct02".
        type.spriteName = "ct0" + info.type;
        carInfo.text = info.info;

        // lev is truncated, so 1.5 becomes 1.
        resetCarParam(i, info, (int)lev);
    }

    public void resetCarParam(int i, Global.CarInfo info, int lev)
    {

        // The label shows one text for a locked car and another for an owned one.
        unlocklabel.text = PlayerPrefs.GetInt("car" + (i + 1)) == 0 ? "解锁" : "立即驾驶";

        // Each current value ends with "/" and sits beside a separate max label, so a pair reads
        // as current/max.
        curSpeed.text = info.getCurSpeed(lev) + "/";
        maxSpeed.text = "" + info.getSpeedMax();
        curA.text = info.getCurA(lev) + "/";
        maxA.text = "" + info.getAMax();
        curCtrl.text = info.getCurCtrl(lev) + "/";
        maxCtrl.text = "" + info.getCtrlMax();

        showTime = 0;
    }
}
