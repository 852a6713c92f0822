/*
 * Sets up a race scene and runs its match flow. On Awake it reads the track's waypoints, measures
 * the loop length, spawns the player car and the opponents, places coins and shows only the fences
 * listed for the current path, then wires the camera and HUD to the player car. Static fields hold
 * the race state that other scripts read, with me pointing to the live instance. Update ends the
 * race once the player's lap count reaches rounds. gameOver or gameOverByHit then score, save and
 * switch to the result UI, while static item methods attach timed effects or spawn projectiles on
 * a given car.
 */
using UnityEngine;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Values stored in gameState; only ST_PLAY does any work in Update, and Start puts the scene
    /// into it.
    /// </summary>
    public const int ST_START = 0;
    public const int ST_OVER = 1;
    public const int ST_PLAY = 2;

    [HideInInspector]
    public int gameState;

    /// <summary>
    /// Set in Awake to the scene's instance; the static item methods go through it to reach the
    /// prefabs.
    /// </summary>
    public static GameManager me;
    /// <summary>
    /// Track points for the current path, given y = 0 in GetWaypoints; calcDistance reads them as a
    /// closed loop.
    /// </summary>
    public static Vector3[] waypoints;

    [HideInInspector]
    public static bool isPaused = true;

    /// <summary>
    /// distances[i] is the flat length of the segment ending at waypoint i, with index 0 closing
    /// the loop from the last point; distance is their sum, the length of one lap.
    /// </summary>
    [HideInInspector]
    public static float[] distances;
    [HideInInspector]
    public static float distance;

    [HideInInspector]
    public static int rounds = 2;

    /// <summary>
    /// Index 0 is always the player car; opponents fill 1 to enemyCount.
    /// </summary>
    [HideInInspector]
    public static Car[] cars;

    //层
    public static LayerMask carLayer;
    public static LayerMask itemLayer;
    public static LayerMask roadLayer;

    //层
    public LayerMask carLayers;
    public LayerMask itemLayers;
    public LayerMask roadLayers;

    //道具
    public GameObject prefab_star;
    public GameObject missile_prefab;
    public GameObject bomb_prefab;
    public GameObject defend_prefab;
    public GameObject wudi_prefab;
    public GameObject jiasu_prefab;
    public GameObject[] cars_prefab;

    public GameObject shadow_prefab;

    public GameObject coin_prefab;

    [HideInInspector]
    public static GameObject role;

    [HideInInspector]
    public static float curSore = 0;

    [HideInInspector]
    public static int starLevel;
    /// <summary>
    /// Local offset under the car at which a newly created shield object is placed.
    /// </summary>
    private static Vector3 defendPos = new Vector3(0, -0.4f, 0);

    [HideInInspector]
    public static int eatCoinNum;

    public static int hitCount = 0;

    public static bool isReborn = false;
    public static bool isHistory;
    public static bool gameBegin;
    public static bool gameStartFinished;

    public GameObject[] finish;
    /// <summary>
    /// Set by BeHit and cleared by Update once hitTime, one second, has run down.
    /// </summary>
    private bool beHit;
    private float hitTime;
    // Use this for initialization
    void Awake()
    {
        // loadRank must run before initOther, because initOther hands the role object created in
        // initCars to the camera and the HUD; rounds is only read from the rank table inside
        // initOther.
        me = this;
        carLayer = this.carLayers;
        itemLayer = this.itemLayers;
        roadLayer = this.roadLayers;
        loadRank(Global.pathIndex);
        this.initOther();
        // These counters are static, so they are reset here on every scene load.
        GameManager.eatCoinNum = 0;
        GameManager.gameBegin = false;
        hitCount = 5;
        isReborn = false;
    }

    void Start()
    {
        GameUI.me.startUI.SetActive(true);
        this.setState(GameManager.ST_PLAY);
    }
    // Update is called once per frame
    void Update()
    {
        switch (this.gameState)
        {
            case GameManager.ST_START:

                break;
            case GameManager.ST_OVER:
                break;
            case GameManager.ST_PLAY:
                // Ends the race on the first frame the player's completed laps reach rounds;
                // gameOver switches gameState to ST_OVER, so this runs once.
                if (GameUI.me.role.roundCount == GameManager.rounds)
                {
                    this.gameOver();
                }

                break;
        }
        if (beHit)
        {
            // Counts hitTime down by frame time; when it reaches zero or below, the hit flag
            // clears and the timer is clamped to zero.
            if (hitTime > 0)
            {
                hitTime -= Time.deltaTime;
                if (hitTime <= 0)
                {
                    beHit = false;
                    hitTime = 0;
                }
            }
        }
    }

    /// <summary>
    /// Waypoints are read first because calcDistance needs them; cars, coins and the fence filter
    /// follow.
    /// </summary>
    private void loadRank(int path)
    {
        GetWaypoints(path);
        this.calcDistance();
        this.initCars(path);
        initCoin(path);
        // Every object tagged fance is hidden, then shown again only if its FanceFlag include list
        // contains this path; objects with no flag or no list stay hidden.
        GameObject[] fances = GameObject.FindGameObjectsWithTag("fance");
        if(fances!=null)
        {
            foreach (var item in fances)
            {
                item.SetActive(false);
                FanceFlag fanceFlag = item.GetComponent<FanceFlag>();
                if (fanceFlag == null || fanceFlag.include == null)
                {
                    continue;
                }
                foreach (var include in fanceFlag.include)
                {
                    if(include==path)
                    {
                        item.SetActive(true);
                    }
                }

            }
        }
    }

    private void GetWaypoints(int path)
    {
        // Expects an object named way plus the path number holding a Waypoint; each node gets y =
        // 0, so lap distances are measured in the ground plane.
        waypoints = GameObject.Find("way" + path).GetComponent<Waypoint>().nodes;
        for (int i = 0; i < waypoints.Length; i++)
        {
            waypoints[i].y = 0f;
        }
    }

    /// <summary>
    /// 初始化赛车
    /// </summary>
    private void initCars(int path)
    {
        // This local array shadows the static waypoints and holds the start grid; car i is placed
        // on node i, so the grid needs at least enemyCount + 1 nodes.
        Vector3[] waypoints = GameObject.Find("start" + path).GetComponent<Waypoint>().nodes;
        int enemySpeed = Global.rankInfos[Global.rankIndex].enemySpeed;
        int enemyCount = Global.rankInfos[Global.rankIndex].enemyType.Length;
        cars = new Car[enemyCount + 1];
        // Each owned car entry is a pair of car id and upgrade level; the entry matching
        // curCarIndex supplies both.
        int[] carInfo = new int[0];
        for (int i = 0; i < Global.ownCarList.Count; i++)
        {
            if(Global.curCarIndex==Global.ownCarList[i][0])
            {
                carInfo = Global.ownCarList[i];
                break;
            }
        }
        int carIndex = carInfo[0];

        // The player prefab is chosen by car id and given player control, sound and Car
        // components; its top speed, acceleration and steering then come from carInfos at the
        // stored level.
        role = Instantiate(cars_prefab[carIndex]);
        role.AddComponent<RoleCtrl>();
        role.AddComponent<Sound>();
        role.AddComponent<Car>();
        cars[0] = role.GetComponent<Car>();

        int curCarLevelIndex = carInfo[1];
        cars[0].speed_max = Global.carInfos[carIndex].getCurSpeed(curCarLevelIndex);
        cars[0].a = Global.carInfos[carIndex].getCurA(curCarLevelIndex);
        cars[0].sensitivity = Global.carInfos[carIndex].getCurCtrl(curCarLevelIndex);

        // Opponents use a random prefab and CPU control, and only speed_max is set here, from the
        // rank table.
        for (int i = 1; i < enemyCount + 1; i++)
        {
            //创建一个临时的车，随机赋予一个车模
            GameObject roleTemp = Instantiate(cars_prefab[UnityEngine.Random.Range(0, cars_prefab.Length)]);
            roleTemp.AddComponent<CPUCtrl>();
            roleTemp.AddComponent<Sound>();
            roleTemp.AddComponent<Car>();
            cars[i] = roleTemp.GetComponent<Car>();

            cars[i].speed_max = enemySpeed;
        }

        for (int i = 0; i < enemyCount + 1; i++)
        {
            cars[i].transform.position = waypoints[i];

            // Each car gets a shadow under its body child and has every LensFlare in its hierarchy
            // turned off.
            GameObject shadow = Instantiate(this.shadow_prefab);
            shadow.transform.parent = cars[i].transform.Find("body");
            shadow.transform.localPosition = Vector3.zero;
            shadow.transform.localRotation = Quaternion.identity;
            LensFlare[] lfs = cars[i].GetComponentsInChildren<LensFlare>();
            foreach (LensFlare lens in lfs)
            {
                lens.enabled = false;
            }
        }
    }
    /// <summary>
    /// 初始化摄像机
    /// </summary>
    private void initOther()
    {
        // Needs role from initCars; the camera follows it and the HUD under UI Root tracks its
        // Car.
        GameObject.Find("MainCamera").GetComponent<MyCamera>().AdjustCamera(role);
        GameObject.Find("UI Root").GetComponent<GameUI>().role = role.GetComponent<Car>();
        rounds = Global.rankInfos[Global.rankIndex].rounds;
    }

    private void initCoin(int path)
    {
        // Coins are optional: with no coin object for this path none are placed; otherwise one
        // coin is spawned one unit above each node.
        GameObject go=GameObject.Find("coin"+path);
        if(go==null)
        {
            return;
        }
        Vector3[] waypoints = go.GetComponent<Waypoint>().nodes;
        for (int i = 0,len=waypoints.Length; i < len; i++)
        {
            GameObject coin = Instantiate(this.coin_prefab);
            coin.transform.position = waypoints[i] + Vector3.up*1;
        }
    }

    private void calcDistance()
    {
        int wLen = GameManager.waypoints.Length;
        GameManager.distances = new float[wLen];
        // For points (0,0,0), (3,0,0), (3,0,4): distances[0] is last to first = 5, distances[1] =
        // 3, distances[2] = 4, so distance = 12.
        GameManager.distances[0] = Vector3.Distance(GameManager.waypoints[wLen - 1], GameManager.waypoints[0]);
        for (int i = 1; i < wLen; i++)
        {
            GameManager.distances[i] = Vector3.Distance(GameManager.waypoints[i], GameManager.waypoints[i - 1]);
        }

        GameManager.distance = 0;
        for (int i = 0; i < wLen; i++)
        {
            GameManager.distance += GameManager.distances[i];
        }
    }
    //===================
    // 使用道具
    // ==================
    public static void useItem(GameObject user, int itemId)
    {
        switch (itemId)
        {
            case 1:
                speedUp(user);
                break;
            case 2:
                shot(user);
                break;
            case 3:
                defend(user);
                break;
            case 5:
                nos1(user);
                break;
            case 6:
                nos2(user);
                break;
        }
    }

    //加速道具
    private static void nos1(GameObject user)
    {
        // Sets a five-second timer on the Car and attaches the effect prefab for the same five
        // seconds; nos2 does the same with nos2Time.
        user.GetComponent<Car>().nos1Time = 5f;
        GameObject nosObj1 = GameObject.Instantiate(GameManager.me.jiasu_prefab);
        nosObj1.transform.parent = user.transform;
        nosObj1.transform.localPosition = Vector3.zero;
        nosObj1.transform.localEulerAngles = Vector3.zero;
        GameObject.Destroy(nosObj1, 5);
    }

    private static void nos2(GameObject user)
    {
        user.GetComponent<Car>().nos2Time = 5f;
        GameObject nosObj2 = GameObject.Instantiate(GameManager.me.jiasu_prefab);
        nosObj2.transform.parent = user.transform;
        nosObj2.transform.localPosition = Vector3.zero;
        nosObj2.transform.localEulerAngles = Vector3.zero;
        GameObject.Destroy(nosObj2, 5);
    }

    private static void shot(GameObject user)
    {
        GameObject obj = GameObject.Instantiate(GameManager.me.missile_prefab);
        Missile m = obj.GetComponent<Missile>();
        m.user = user;
        Car c = user.GetComponent<Car>();
        // The missile starts from the shooter's waypoint, lateral offset, position and distance,
        // so it follows the same track; it is destroyed after five seconds whatever happens.
        m.setCurrentPoint(c.currentWaypoint);
        m.offsetX = c.offsetX;
        m.position = c.position;
        m.distance = c.distance;
        m.lastDis = c.lastDis;
        obj.transform.position = user.transform.position + Vector3.up * 0.5f;
        obj.transform.eulerAngles = user.transform.eulerAngles;
        GameObject.Destroy(obj, 5);
    }

    private static void speedUp(GameObject user)
    {
        user.GetComponent<Car>().highSpeedTime = 5f;
        GameObject wuDi = GameObject.Instantiate(GameManager.me.wudi_prefab);
        wuDi.transform.parent = user.transform;
        wuDi.transform.localPosition = Vector3.zero;
        wuDi.transform.localEulerAngles = Vector3.zero;
        GameObject.Destroy(wuDi, 5);
    }

    /// <summary>
    /// Only visual: attaches the effect for a lifetime the caller chooses and sets no timer on the
    /// Car.
    /// </summary>
    public static void jiasu(GameObject user, float time)
    {
        GameObject jiasuObj = GameObject.Instantiate(GameManager.me.jiasu_prefab);
        jiasuObj.transform.parent = user.transform;
        jiasuObj.transform.localPosition = Vector3.zero;
        jiasuObj.transform.localEulerAngles = Vector3.zero;

        GameObject.Destroy(jiasuObj, time);
    }

    private static void putDonwBomb(GameObject user)
    {
        GameObject obj = GameObject.Instantiate(GameManager.me.bomb_prefab);
        Bomb b = obj.GetComponent<Bomb>();
        obj.transform.position = user.transform.position;
        b.user = user;
    }

    private static void defend(GameObject user)
    {
        Car c = user.GetComponent<Car>();
        // The shield sets superTime to 10; its visual is created once as a child named defend and
        // reactivated on later uses instead of duplicated.
        c.superTime = 10;
        Transform gb = c.gameObject.transform.Find("defend");
        if (gb == null)
        {
            GameObject defendObj = GameObject.Instantiate(GameManager.me.defend_prefab);
            defendObj.transform.parent = c.gameObject.transform;
            defendObj.transform.localPosition = defendPos;
            defendObj.transform.localEulerAngles = Vector3.zero;
            defendObj.name = "defend";
        }
        else
        {
            gb.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Scores from the player's rank, the count of cars ahead: rank 0 gives 3 stars, rank 1 gives
    /// 2, rank 2 gives 1, and any other rank 0.
    /// </summary>
    public void gameOver()
    {
        gameBegin = false;
        isPaused = true;
        curSore = GameUI.me.role.time;

        int rank = GameUI.me.role.rank;
        switch (rank)
        {
            case 0:
                starLevel = 3;
                // Winning marks this rank with state 2 and the next rank with state 1 through
                // Global.UnlockRank.
                Global.UnlockRank(Global.rankIndex, 2);
                Global.UnlockRank(Global.rankIndex + 1, 1);
                break;
            case 1:
                starLevel = 2;
                break;
            case 2:
                starLevel = 1;
                break;
            default:
                starLevel = 0;
                break;
        }
        // Only the top three earn the rank's prize plus 10 per coin; rank 1 with 7 coins adds
        // money[1] + 70.
        if (GameUI.me.role.rank < 3)
        {
            Global.money += Global.rankInfos[Global.rankIndex].money[GameUI.me.role.rank];
            Global.money += eatCoinNum * 10;
        }
        isHistory = false;
        // Lower time is better; a stored 0 means no record yet, so the first finish always sets
        // it, and isHistory tells the result screen.
        if (curSore < Global.historys[Global.rankIndex] || Global.historys[Global.rankIndex] == 0)
        {
            Global.historys[Global.rankIndex] = curSore;
            isHistory = true;
        }

        if(starLevel>Global.history_stars[Global.rankIndex])
        {
            Global.history_stars[Global.rankIndex] = starLevel;
        }
            
        // Stops every car's sound, sets ST_OVER so Update stops checking laps, saves, then swaps
        // the HUD for the result UI, which reads starLevel.
        foreach (var item in GameManager.cars)
        {
            item.closeSound();
        }
        this.setState(GameManager.ST_OVER);
        Global.save("race_car");
        GameUI.me.gameUI.SetActive(false);
        GameUI.me.maskUI.SetActive(true);
        GameUI.me.gameOverUI.SetActive(true);
        GameUI.me.changeReceiverMask("gameOver");
    }

    /// <summary>
    /// Pauses and opens the revive popup with three callbacks: the first unpauses with isReborn
    /// set, hides the hp display and clears injureTime; the second unpauses, clears carshTime,
    /// refreshes hp and clears injureTime; the third ends the race through gameOverByHit.
    /// </summary>
    public void Crash()
    {
        GameManager.isPaused = true;
        RebornPopupPanel.OpenRebornPopupPanel(()=>{
            GameManager.isReborn = true;
            GameManager.isPaused = false;
            GameUI.me.hp.SetActive(false);
            GameUI.me.role.injureTime = 0;
        },()=>{
            GameManager.isPaused = false;
            GameUI.me.role.carshTime = 0;
            GameUI.me.UpdateHp();
            GameUI.me.role.injureTime = 0;
        },gameOverByHit);
    }

    /// <summary>
    /// Ends the race as a loss: zero stars, and no money, best time or star record change, but the
    /// time is still stored and progress saved.
    /// </summary>
    public void gameOverByHit()
    {
        gameBegin = false;
        isPaused = true;
        curSore = GameUI.me.role.time;

        starLevel = 0;
           

        foreach (var item in GameManager.cars)
        {
            item.closeSound();
        }
        this.setState(GameManager.ST_OVER);
        Global.save("race_car");
        GameUI.me.gameUI.SetActive(false);
        GameUI.me.maskUI.SetActive(true);
        GameUI.me.gameOverUI.SetActive(true);
        GameUI.me.changeReceiverMask("gameOver");
    }

    public void setState(int state)
    {
        this.gameState = state;
    }

    /// <summary>
    /// Starts the one-second hit window counted down in Update.
    /// </summary>
    public void BeHit()
    {
        beHit = true;
        hitTime = 1;
    }
}
