// The host's part, standing in for the Unity player and the game's scenes, which are not written
// here: it builds each level that the scripts expect (art is a blank placeholder), loads
// "CarPort", then runs one command a line from standard input:
//   OBJECT METHOD [ARG ...]   calls METHOD on the active object's components ("UI Root" quoted)
//   wait SECONDS              runs frames of 0.02 s
//   show                      prints the level's active objects
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Drives the game's scripts from text commands. Main runs Start once, then passes each input line
/// to Command until input ends or Engine.quit is set. Start registers the prefabs and hands Build
/// to Engine as its level builder before loading CarPort. Build lays out each level's objects,
/// using Fill to give every script's public fields children, prefabs or placeholder assets. The
/// eight car prefabs made in Start sit in the static cars array, which both the CarShop and race
/// levels read.
/// </summary>
public static class Host
{
    public const float frame = 0.02f;
    static GameObject[] cars;

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
        // Prints "quit" only when the game asked to stop, not when input simply ran out.
        if (Engine.quit)
        {
            Console.WriteLine("quit");
        }
    }

    /// <summary>Makes the assets and loads "CarPort".</summary>
    public static void Start()
    {
        // Eight prefabs, car1 to car8, one for each entry of Global.carInfos.
        cars = Enumerable.Range(1, 8).Select(i => CarPrefab("car" + i)).ToArray();
        // Textures(2, 4) yields gift2 to gift5.
        Resources.assets["GiftPanel"] = Fill(Engine.Prefab("GiftPanel").AddComponent<GiftPanel>(), "giftBgs", Textures(2, 4)).gameObject;
        Resources.assets["CoinPopupPanel"] = Engine.Prefab("CoinPopupPanel").AddComponent<CoinPopupPanel>().gameObject;
        Resources.assets["RebornPopupPanel"] = Engine.Prefab("RebornPopupPanel").AddComponent<RebornPopupPanel>().gameObject;
        // Set before Reset so the builder is in place when CarPort is loaded.
        Engine.build = Build;
        Engine.Reset("CarPort");
        Engine.Frame(frame);
    }

    public static void Command(string line)
    {
        // Splits on spaces but keeps a quoted run whole and drops its quotes: "UI Root" Pause
        // gives UI Root and Pause.
        string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait")
        {
            // The seconds become a whole count of frames: wait 0.5 runs round(0.5 / 0.02) = 25
            // frames, stopping early if the game quits.
            for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / frame); i > 0 && !Engine.quit; i--)
            {
                Engine.Frame(frame);
            }
            return;
        }
        if (words[0] == "show")
        {
            foreach (GameObject root in Engine.roots.ToArray())
            {
                Show(root, 0);
            }
            return;
        }
        GameObject target = GameObject.Find(words[0]);
        if (target == null || words.Length < 2)
        {
            Console.WriteLine(target == null ? "no active object " + words[0] : "no method given for " + words[0]);
            return;
        }
        string[] args = words.Skip(2).ToArray();
        foreach (Component c in target.GetComponents<Component>())
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly on each type up the chain also reaches private methods of base
                // classes, which a single lookup on the derived type does not return; the first
                // match by component, then by most derived type, wins.
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    // GameObject parameters take no word from the line, so "chooseMapUI press 3"
                    // matches ChooseMap.press(int) with one argument.
                    if (m.Name != words[1] || ps.Count(p => p.ParameterType != typeof(GameObject)) != args.Length)
                    {
                        continue;
                    }
                    int next = 0;
                    // Each GameObject parameter receives the target itself, and the rest are
                    // converted in order. DoNotWrapExceptions lets an error from the method
                    // surface as itself rather than wrapped.
                    m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, ps.Select(p => p.ParameterType == typeof(GameObject)
                        ? target : Convert.ChangeType(args[next++], p.ParameterType, CultureInfo.InvariantCulture)).ToArray(), null);
                    return;
                }
            }
        }
        Console.WriteLine("no method " + words[1] + " with " + args.Length + " arguments on " + words[0]);
    }

    static void Show(GameObject go, int depth)
    {
        // An inactive object hides its whole subtree from the listing.
        if (!go.activeSelf)
        {
            return;
        }
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        UITexture texture = go.GetComponent<UITexture>();
        // Indents two spaces a level, then adds the label's text in quotes, the sprite name in
        // brackets and the texture's name.
        Console.WriteLine(new string(' ', 2 * depth) + go.name + (label != null ? " \"" + label.text + "\"" : "")
            + (sprite != null ? " [" + sprite.spriteName + "]" : "") + (texture != null && texture.mainTexture != null ? " " + texture.mainTexture.name : ""));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }

    static void Build(string level)
    {
        Console.WriteLine("level " + level);
        if (level == "CarPort")
        {
            GameObject root = new GameObject("UI Root");
            // Fields not passed here, chooseMapUI among them, get whatever Fill's second pass
            // sets.
            CarportMain main = Fill(Child(root, "CarportMain").AddComponent<CarportMain>(), "giftBgs", Textures(2, 4),
                "upgradeUI", Child(root, "upgradeUI"), "driverUI", Child(root, "driverUI"));
            foreach (GameObject screen in new[] { main.upgradeUI, main.driverUI })
            {
                screen.AddComponent<CarportShow>();
                // Both screens start hidden.
                screen.SetActive(false);
            }
            main.chooseMapUI.AddComponent<ChooseMap>();
        }
        else if (level == "CarShop")
        {
            GameObject stand = Child(new GameObject("UI Root"), "CarShop");
            Animation turn = stand.AddComponent<Animation>();
            // Off, so the changeCar event at 0.25 s fires only once something calls Play.
            turn.playAutomatically = false;
            turn.clip = Clip(0.5f, 0.25f, "changeCar", null);
            // The stand serves both as CarShop's object and as its taizi.
            Fill(stand.AddComponent<CarShop>(), "taizi", stand, "carsPrefab", cars);
        }
        else if (level != "MainMenu")
        {
            // Every other level name is treated as a race, while MainMenu builds nothing.
            Race();
        }
    }

    /// <summary>A race level: every path's track, grid, coins and fence, the camera, the HUD and the GameManager.</summary>
    static void Race()
    {
        for (int p = 0; p < 4; p++)
        {
            // A rectangle 100 deep whose width grows by path: path 0 is 200 wide, path 3 is 350.
            Vector3[] loop = { Vector3.zero, new Vector3(200 + 50 * p, 0, 0), new Vector3(200 + 50 * p, 0, 100), new Vector3(0, 0, 100) };
            new GameObject("way" + p).AddComponent<Waypoint>().nodes = loop;
            // Grid spots 5 apart at x = 0, 5, 10, 15; coins follow at 30 to 150.
            new GameObject("start" + p).AddComponent<Waypoint>().nodes = Enumerable.Range(0, 4).Select(i => new Vector3(5 * i, 0, 0)).ToArray();
            new GameObject("coin" + p).AddComponent<Waypoint>().nodes = Enumerable.Range(1, 5).Select(i => new Vector3(30 * i, 0, 0)).ToArray();
            GameObject fence = new GameObject("fance" + p);
            fence.tag = "fance";
            // Each fence lists only its own path index.
            fence.AddComponent<FanceFlag>().include = new[] { p };
        }
        new GameObject("Ruler").AddComponent<Ruler>();
        GameObject cam = new GameObject("MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<MyCamera>();

        GameUI ui = Fill(new GameObject("UI Root").AddComponent<GameUI>());
        foreach (string name in new[] { "time_min", "round", "round_all", "rank", "rank_all" })
        {
            Child(ui.gameUI, name).AddComponent<UILabel>();
        }
        Animation countdown = ui.startUI.AddComponent<Animation>();
        // Frames "3", "2", "1" and "GO" come at 0.5, 1.5, 2.5 and 3.5 s, and readyGo at 4.5 s, the
        // clip's end, which the Animation stub still sends on its last update.
        countdown.clip = Clip(4.5f, 0.5f, "changeFrame", "3", 1.5f, "changeFrame", "2", 2.5f, "changeFrame", "1",
            3.5f, "changeFrame", "GO", 4.5f, "readyGo", null);
        FrameAnimation frames = Fill(ui.startUI.AddComponent<FrameAnimation>(), "startUI", ui.startUI);
        Fill(ui.gameOverUI.AddComponent<GameOver>(), "giftBgs", Textures(3, 3));
        // label3 to labelGo are children that Fill made under startUI. Hiding them leaves
        // changeFrame to show each one in turn.
        foreach (GameObject hidden in new[] { frames.label3, frames.label2, frames.label1, frames.labelGo, ui.pauseUI, ui.maskUI, ui.startUI, ui.gameOverUI })
        {
            hidden.SetActive(false);
        }

        GameObject manager = new GameObject("GameManager");
        GameObject coin = Engine.Prefab("coin");
        // The tag RoleCtrl searches for when picking coins up.
        coin.tag = "coin";
        Fill(manager.AddComponent<GameManager>(), "cars_prefab", cars, "coin_prefab", coin,
            "finish", Enumerable.Range(0, 4).Select(i => Child(manager, "finish" + i)).ToArray(),
            "missile_prefab", Engine.Prefab("missile").AddComponent<Missile>().gameObject,
            "bomb_prefab", Engine.Prefab("bomb").AddComponent<Bomb>().gameObject);
        foreach (GameObject finish in manager.GetComponent<GameManager>().finish)
        {
            // Finish markers start hidden.
            finish.SetActive(false);
        }
    }

    /// <summary>Gives a script's public fields the values named, then a child, prefab or placeholder asset for each one still empty.</summary>
    static T Fill<T>(T script, params object[] given) where T : Component
    {
        // given holds pairs of field name and value, for example "taizi", stand.
        for (int i = 0; i < given.Length; i += 2)
        {
            script.GetType().GetField((string)given[i]).SetValue(script, given[i + 1]);
        }
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = f.FieldType;
            // Skipping fields that are already set lets the given pairs and field initialisers win
            // over the defaults below.
            if (f.GetValue(script) != null || f.IsDefined(typeof(HideInInspector)))
            {
                continue;
            }
            if (type == typeof(GameObject))
            {
                // A name containing "prefab" gets a prefab registered under that name, while any
                // other GameObject field gets a child named after the field.
                f.SetValue(script, f.Name.Contains("prefab") ? Engine.Prefab(f.Name) : Child(script.gameObject, f.Name));
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                // A component field gets a new child named after the field, carrying that
                // component.
                f.SetValue(script, Child(script.gameObject, f.Name).AddComponent(type));
            }
            else if (type == typeof(Texture2D) || type == typeof(AudioClip))
            {
                // A Texture2D or AudioClip field gets an empty asset named after the field.
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = f.Name;
                f.SetValue(script, asset);
            }
        }
        return script;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>Blank bundle pictures named after the bundle ids from first on.</summary>
    static Texture2D[] Textures(int first, int count)
    {
        return Enumerable.Range(first, count).Select(id => new Texture2D { name = "gift" + id }).ToArray();
    }

    /// <summary>A clip of the given length; events come as time, function, string parameter.</summary>
    static AnimationClip Clip(float length, params object[] events)
    {
        AnimationClip clip = new AnimationClip { length = length };
        // Events are read three values at a time, so Clip(0.5f, 0.25f, "changeCar", null) gives
        // one event at 0.25 s.
        clip.events = Enumerable.Range(0, events.Length / 3).Select(i => new AnimationEvent {
            time = (float)events[3 * i], functionName = (string)events[3 * i + 1], stringParameter = (string)events[3 * i + 2] }).ToArray();
        return clip;
    }

    static GameObject CarPrefab(string name)
    {
        GameObject car = Engine.Prefab(name);
        // Each car gets a body with a renderer and a light child with a lens flare.
        GameObject body = Child(car, "body");
        body.AddComponent<MeshRenderer>();
        Child(body, "light").AddComponent<LensFlare>();
        return car;
    }
}
