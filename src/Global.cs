using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data (cars, ranks) and the player's progress. Progress saved by save() is read back
/// from PlayerPrefs when Global is first used; car ownership lives in the keys "car1" to "car8".
/// </summary>
public static class Global
{
    public class CarInfo
    {
        /// <summary>The level at which each stat reaches its max.</summary>
        public const int topLevel = 5;

        public string level;
        public int type;
        public string info;
        int speed, speedMax, a, aMax, ctrl, ctrlMax;

        public CarInfo(string level, int type, string info, int speed, int speedMax, int a, int aMax, int ctrl, int ctrlMax)
        {
            this.level = level;
            this.type = type;
            this.info = info;
            this.speed = speed;
            this.speedMax = speedMax;
            this.a = a;
            this.aMax = aMax;
            this.ctrl = ctrl;
            this.ctrlMax = ctrlMax;
        }

        static int grow(int first, int max, int lev)
        {
            return first + (max - first) * (lev - 1) / (topLevel - 1);
        }

        public int getCurSpeed(int lev) { return grow(speed, speedMax, lev); }
        public int getSpeedMax() { return speedMax; }
        public int getCurA(int lev) { return grow(a, aMax, lev); }
        public int getAMax() { return aMax; }
        public int getCurCtrl(int lev) { return grow(ctrl, ctrlMax, lev); }
        public int getCtrlMax() { return ctrlMax; }
    }

    public class RankInfo
    {
        public string sceneName;
        public int pathIndex;
        public int rounds = 2;
        public int enemySpeed;
        public int[] enemyType = { 0, 1, 2 };
        /// <summary>Rewards by finishing place, first place first.</summary>
        public int[] money;
    }

    /// <summary>Same order as CarShop's carNameList. Speeds in km/h, acceleration in km/h a second, control in units a second.</summary>
    public static CarInfo[] carInfos = {
        new CarInfo("C", 1, "入门跑车，操控灵活", 160, 200, 20, 30, 3, 5),
        new CarInfo("C", 2, "经典肌肉车，加速有力", 165, 205, 22, 32, 3, 5),
        new CarInfo("B", 2, "美式肌肉车，动力强劲", 170, 210, 22, 34, 3, 5),
        new CarInfo("B", 1, "轻量跑车，弯道稳定", 175, 215, 24, 34, 4, 6),
        new CarInfo("B", 3, "均衡的长途跑车", 180, 220, 24, 36, 4, 6),
        new CarInfo("A", 3, "越野猛兽，车身坚固", 185, 225, 26, 36, 4, 6),
        new CarInfo("A", 1, "意式超跑，极速惊人", 200, 240, 28, 40, 5, 7),
        new CarInfo("S", 1, "限量超跑，全面领先", 210, 250, 30, 42, 5, 7),
    };

    /// <summary>Four levels of four paths each; rivals get faster rank by rank.</summary>
    public static RankInfo[] rankInfos = Enumerable.Range(0, 16).Select(i => new RankInfo {
        sceneName = "Track" + (i / 4 + 1),
        pathIndex = i % 4,
        enemySpeed = 100 + 5 * i,
        money = new int[] { 500 + 100 * i, 300 + 60 * i, 100 + 20 * i },
    }).ToArray();

    public static int rankCount = rankInfos.Length;

    public static int money;
    /// <summary>One per rank: 0 locked, 1 open, 2 won.</summary>
    public static int[] maps;
    /// <summary>Best time per rank, 0 for none.</summary>
    public static float[] historys;
    public static int[] history_stars;
    /// <summary>Entries are { car index, level }.</summary>
    public static List<int[]> ownCarList;
    public static int curCarIndex;
    public static int rankIndex;
    public static int pathIndex;
    public static string curRank;

    public static bool popupIsOpenning = false;
    public static bool needUpdateNosCount = false;
    public static bool soundOpen = true;
    public static bool isThirdpenson = true;

    static Global()
    {
        load();
    }

    /// <summary>Reads the progress that save wrote and the cars owned; a new player owns car 1 and has rank 0 open.</summary>
    static void load()
    {
        if (!PlayerPrefs.HasKey("car1"))
        {
            PlayerPrefs.SetInt("car1", 1);
        }
        money = 0;
        maps = new int[rankCount];
        maps[0] = 1;
        historys = new float[rankCount];
        history_stars = new int[rankCount];
        ownCarList = new List<int[]>();
        string[] saved = PlayerPrefs.GetString("race_car").Split(';');
        if (saved.Length == 4)
        {
            money = int.Parse(saved[0]);
            maps = saved[1].Split(',').Select(int.Parse).ToArray();
            historys = saved[2].Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            history_stars = saved[3].Split(',').Select(int.Parse).ToArray();
        }
        for (int i = 0; i < carInfos.Length; i++)
        {
            if (PlayerPrefs.GetInt("car" + (i + 1)) != 0)
            {
                ownCarList.Add(new int[] { i, 1 });
            }
        }
        curCarIndex = PlayerPrefs.GetInt("curCarIndex");
    }

    /// <summary>Writes money, maps, best times and stars under the given key.</summary>
    public static void save(string name)
    {
        PlayerPrefs.SetString(name, money + ";" + string.Join(",", maps) + ";"
            + string.Join(",", historys.Select(h => h.ToString("R", CultureInfo.InvariantCulture))) + ";" + string.Join(",", history_stars));
        PlayerPrefs.Save();
    }

    /// <summary>Raises a rank to the given state; an index past the last rank is left alone.</summary>
    public static void UnlockRank(int index, int state)
    {
        if (index < rankCount && maps[index] < state)
        {
            maps[index] = state;
        }
    }

    public static void UnlockAllRank()
    {
        for (int i = 0; i < rankCount; i++)
        {
            UnlockRank(i, 1);
        }
    }

    public static bool isRankLocked(int index)
    {
        return maps[index] == 0;
    }

    /// <summary>Keeps the level's name in curRank and loads it.</summary>
    public static void setRank(string name)
    {
        curRank = name;
        Application.LoadLevel(name);
    }
}
