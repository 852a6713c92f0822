// Stand-in for the Unity engine's player loop and scene handling, driven by the host (example/):
// it holds the level's objects, awakens and updates the scripts by name as Unity does, runs
// coroutines and timed destroys, and loads levels through the host's builder. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The host builds the named level here; objects made while it runs wake after it returns.</summary>
        public static Action<string> build;
        /// <summary>Set by Application.Quit for the host to end.</summary>
        public static bool quit;

        /// <summary>The level's root objects.</summary>
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> kept = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<KeyValuePair<Object, float>> timed = new List<KeyValuePair<Object, float>>();
        internal static string pendingLevel;
        static bool building;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>An asset: an object outside the level that only Instantiate brings in.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            roots.Remove(go);
            return go;
        }

        /// <summary>Drops the level, kept objects too, and builds the named one.</summary>
        public static void Reset(string level)
        {
            kept.Clear();
            quit = false;
            Load(level);
        }

        public static void Load(string level)
        {
            pendingLevel = null;
            foreach (GameObject go in roots.ToArray())
                if (!kept.Contains(go)) Kill(go);
            Application.loadedLevelName = level;
            building = true;
            try { build(level); } finally { building = false; }
            Wake();
        }

        /// <summary>One frame of the given length: Start, Update, coroutines, timed destroys, LateUpdate, then a level load.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (Component c in Live()) if (!c.started) { c.started = true; Call(c, "Start"); }
            foreach (Component c in Live()) if (c.started) Call(c, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if ((r.wait -= deltaTime) <= 0 && !r.Step()) routines.Remove(r);
            }
            for (int i = 0; i < timed.Count; i++)
            {
                timed[i] = new KeyValuePair<Object, float>(timed[i].Key, timed[i].Value - deltaTime);
                if (timed[i].Value <= 0) { Kill(timed[i].Key); timed.RemoveAt(i--); }
            }
            foreach (Component c in Live()) if (c.started) Call(c, "LateUpdate");
            if (pendingLevel != null) Load(pendingLevel);
        }

        /// <summary>Awakens, in the order added, each component that has come active in the level.</summary>
        internal static void Wake()
        {
            if (building) return;
            foreach (Component c in all.ToArray())
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy && c.gameObject.inLevel) { c.awoken = true; Call(c, "Awake"); }
        }

        /// <summary>The level's active objects, depth first.</summary>
        internal static IEnumerable<GameObject> Active()
        {
            Stack<Transform> todo = new Stack<Transform>(roots.Select(g => g.transform).Reverse());
            while (todo.Count > 0)
            {
                Transform t = todo.Pop();
                if (!t.gameObject.activeSelf) continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) todo.Push(t.children[i]);
            }
        }

        static IEnumerable<Component> Live()
        {
            return all.ToArray().Where(c => !c.destroyed && c.awoken && c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy);
        }

        static void Call(Component c, string name)
        {
            if (c.destroyed) return;
            MethodInfo m = Method(c.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>A method of the type or its bases by name, public or not, as Unity finds messages.</summary>
        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue(type.FullName + "." + name, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[type.FullName + "." + name] = m;
        }

        internal static void Kill(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            obj.destroyed = true;
            Component c = obj as Component;
            if (c != null) { c.gameObject.components.Remove(c); all.Remove(c); return; }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
            foreach (Component part in go.components) { part.destroyed = true; all.Remove(part); }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        /// <summary>Copies an object with its children and components, public fields as they are; references inside the copied tree point into the copy.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is GameObject || pair.Key is Transform) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(original.name);
            go.tag = original.tag;
            go.SetActiveQuietly(original.activeSelf);
            go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localEulerAngles = original.transform.localEulerAngles;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components.Skip(1))
            {
                Component part = (Component)Activator.CreateInstance(c.GetType(), true);
                part.gameObject = go;
                go.components.Add(part);
                all.Add(part);
                map[c] = part;
            }
            foreach (Transform child in original.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) return map.ContainsKey(o) ? map[o] : o;
            Array array = value as Array;
            if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;

            /// <summary>Runs to the next yield; false when the routine has ended.</summary>
            public bool Step()
            {
                if (!body.MoveNext()) return false;
                WaitForSeconds w = body.Current as WaitForSeconds;
                wait = w == null ? 0 : w.seconds;
                return true;
            }
        }
    }
}
