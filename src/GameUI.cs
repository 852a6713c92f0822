/*
 * Drives the in-race HUD and its buttons. Start takes the car list built by GameManager, with the
 * player at index 0, and finds the labels by object name; each frame Update refreshes time, lap,
 * rank, speed and coin count from the player's Car. Steering buttons write -1, 0 or 1 into the
 * static inputValue, and the boost buttons spend counts kept in PlayerPrefs before calling
 * GameManager.useItem. GameManager and the result screen reach this instance through me.
 */
using System.Collections;
using UnityEngine;

public class GameUI : MonoBehaviour
{
    public const float speed_width = 232f;
    public const float speed_height = 30f;

    public static GameUI me;

    public GameObject gameUI;
    public GameObject pauseUI;
    public GameObject maskUI;
    public GameObject startUI;
    public GameObject gameOverUI;

    public GameObject button_speed;
    public GameObject button_missile;
    public GameObject button_missile2;
    public GameObject button_camera;
    public GameObject button_pause;

    public UILabel speed_num;
    public UILabel missile_num;
    public UILabel defend_num;
    public UISprite randomItem;
    public UILabel getMoney;
    public GameObject point_prefab;

    [HideInInspector]
    public Car role;

    GameObject[] points;
    Car[] cars;
    GameObject roleCar;

    UILabel label_minitute;
    UILabel label_rank;
    UILabel label_rank_all;
    UILabel label_round;
    UILabel label_round_all;
    UILabel label_speed_num;
    UISprite speedpoint;
    //------------------------
    public UILabel nos1num;
    public UILabel nos2num;

    public GameObject hp;
    public UILabel hpnum;
    public TweenScale hpnumTs;

    public static int inputValue;
    bool finishIsShown;

    private int eatCoinNum;

    /// <summary>
    /// Left sets -1, right 1; releasing either sets 0 even while the other is still held.
    /// </summary>
    public void ButtonLeftPress(GameObject button, bool state)
    {
       GameUI.inputValue = -1;
    }

    public void ButtonLeftPressUp(GameObject button, bool state)
    {
       GameUI.inputValue = 0;
    }

    public void ButtonRightPress(GameObject button, bool state)
    {
        GameUI.inputValue = 1;
    }

    public void ButtonRightPressUp(GameObject button, bool state)
    {
        GameUI.inputValue = 0;
    }

    //=====================
    // 镜头切换
    // ====================

    public void ButtonCameraClick(GameObject button)
    {
        // Start reads the same flag, so the view chosen here is the one setCamera applies when a
        // race begins.
        Global.isThirdpenson = !Global.isThirdpenson;
        this.setCamera(Global.isThirdpenson);
    }

    /// <summary>
    /// Third person pulls the camera back and shows every mesh of the player car; first person puts
    /// the camera almost at the car with a narrower view and hides those meshes so they don't block
    /// it.
    /// </summary>
    private void setCamera(bool isThirdpenson)
    {
        MyCamera mc = GameObject.Find("MainCamera").GetComponent<MyCamera>();
        if (isThirdpenson)
        {
            mc.distance = 6.0f;
            mc.heightDamping = 10.0f;
            mc.targetVeiw = 80f;

            MeshRenderer[] mrs = roleCar.GetComponentsInChildren<MeshRenderer>();

            foreach (MeshRenderer m_r in mrs)
            {
                m_r.enabled = true;
            }
        }
        else
        {
            mc.distance = 0.1f;
            mc.heightDamping = 100f;
            mc.targetVeiw = 60;

            MeshRenderer[] mrs = roleCar.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer m_r in mrs)
            {
                m_r.enabled = false;
            }
        }
    }

    //=====================
    // 暂停游戏
    // ====================
    public void ButtonPauseClick(GameObject button)
    {
        // Pausing is ignored until the start sequence has set gameStartFinished.
        if(GameManager.gameStartFinished)
        {
            this.maskUI.SetActive(true);
            this.pauseUI.SetActive(true);
            GameManager.isPaused = true;
            SingletonMonoBehaviour<AndroidInterface>.Instance.Pause();
        }
    }
    //mask controller

    public void changeReceiverMask(string maskName) {
    }

    void Awake()
    {
        GameUI.me = this;

    }

    // Use this for initialization
    void Start()
    {
        SingletonMonoBehaviour<AndroidInterface>.Get().LevelStart();
        GameUI.inputValue = 0;

        // Relies on GameManager.Awake having built cars; cars[0] is the player.
        cars = GameManager.cars;
        roleCar = cars[0].gameObject;
        role = cars[0];

        label_minitute = GameObject.Find("time_min").GetComponent<UILabel>();

        label_round = GameObject.Find("round").GetComponent<UILabel>();
        label_round_all = GameObject.Find("round_all").GetComponent<UILabel>();
        label_round_all.text = "/" + GameManager.rounds.ToString();

        label_rank = GameObject.Find("rank").GetComponent<UILabel>();
        label_rank_all = GameObject.Find("rank_all").GetComponent<UILabel>();
        label_rank_all.text = "/" + (cars.Length).ToString();

        label_speed_num = GameObject.Find("speed_num").GetComponent<UILabel>();
        this.setCamera(Global.isThirdpenson);
        //nos
        nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
        nos2num.text = "x" + PlayerPrefs.GetInt("nos2");

        finishIsShown = false;
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTime();
        UpdateRound();
        UpdateRank();
        UpdateSpeed();
        UpdateItem();

        // The coin label is only rewritten when GameManager's count changes.
        if (this.eatCoinNum != GameManager.eatCoinNum)
        {
            this.eatCoinNum = GameManager.eatCoinNum;
            this.getMoney.text = ""+this.eatCoinNum;
        }

        UpdateNos1Count();
    }

    /// <summary>
    /// Spends one nos1 from PlayerPrefs and triggers item 5, a five-second nos1Time; with a count
    /// of 0 nothing happens. Nos2 mirrors this with nos2 and item 6.
    /// </summary>
    public void Nos1()
    {
        if (PlayerPrefs.GetInt("nos1") > 0)
        {
            int n = PlayerPrefs.GetInt("nos1");
            n--;
            PlayerPrefs.SetInt("nos1", n);
            nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
            GameManager.useItem(roleCar, 5);
        }
    }

    private void UpdateNos1Count()
    {
        // Another script can raise this flag after changing the nos1 count; the label is refreshed
        // once and the flag cleared. Only the nos1 label is refreshed here.
        if(Global.needUpdateNosCount)
        {
            Global.needUpdateNosCount = false;
            nos1num.text = "x" + PlayerPrefs.GetInt("nos1");
        }
    }

    public void Nos2()
    {
        if (PlayerPrefs.GetInt("nos2") > 0)
        {
            int n = PlayerPrefs.GetInt("nos2");
            n--;
            PlayerPrefs.SetInt("nos2", n);
            nos2num.text = "x" + PlayerPrefs.GetInt("nos2");
            GameManager.useItem(roleCar, 6);
        }
    }

    public void UpdateHp()
    {

        this.hpnum.text = "";
    }

    private void UpdateSpeed()
    {
        this.label_speed_num.text = ((int)role.speed).ToString();
    }

    void UpdateRound()
    {
        // Current lap is completed laps plus one, capped at rounds, so 2 completed of 2 shows 2.
        label_round.text = Mathf.Min(GameManager.rounds, role.roundCount + 1).ToString();

        // Entering the last lap starts ShowFinish; the coroutine sets finishIsShown before its
        // first wait, so later frames don't start another.
        if(GameManager.rounds == role.roundCount + 1 && !this.finishIsShown)
        {
            StartCoroutine(this.ShowFinish());
        }
    }

    IEnumerator ShowFinish()
    {
        this.finishIsShown = true;
        yield return new WaitForSeconds(2);
        GameManager.me.finish[Global.pathIndex].SetActive(true);
    }

    void UpdateRank()
    {
        // A car's rank is the number of cars with strictly more distance, so 0 leads and tied cars
        // share a rank; distances 10, 30, 20 give ranks 2, 0, 1.
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].rank = 0;
            for (int j = 0; j < cars.Length; j++)
            {
                if (i == j)
                {
                    continue;
                }
                else
                {
                    if (cars[i].distance < cars[j].distance)
                    {
                        cars[i].rank++;
                    }
                }
            }
        }

        this.label_rank.text = (role.rank + 1).ToString();
    }

    void UpdateItem()
    {
    }

    void UpdateTime()
    {
        int min;
        int sec;
        int m_sec;
        formatTime(role.time, out min,out sec,out m_sec);
        this.label_minitute.text = min.ToString("00") +":"+ sec.ToString("00") + "."+m_sec.ToString("00");
    }

    /// <summary>
    /// Works in milliseconds: 75.456 s gives t = 75456, minutes 1, remainder 15456, seconds 15,
    /// remainder 456, hundredths 45.
    /// </summary>
    public static void formatTime(float time,out int minitute,out int second,out int mSecond){
		float t = time * 1000;

		minitute = (int)t / 60000;
		t = t % 60000;
		second = (int)t / 1000;
		t = t % 1000;
		mSecond = (int)t / 10;
	}
}
