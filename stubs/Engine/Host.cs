// The stand-in's own world (not a Unity API): what the engine does between the game's scripts. It keeps the
// scene objects, steps frames (time, triggers, Start, Update, coroutines, end-of-frame destroys and scene
// loads), presses keys, pauses and resumes the app, builds registered scenes and resets the world for tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        internal static int building;
        internal static int cloning;
        internal static int frame;

        /// <summary>Stand-in's own: exceptions the game's scripts threw (the engine logs them and goes on).</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        /// <summary>Stand-in's own: set by Application.Quit.</summary>
        public static bool quitRequested;
        /// <summary>Stand-in's own: the name of the scene last built.</summary>
        public static string activeScene;

        /// <summary>Stand-in's own: registers the code that builds a scene for SceneManager.LoadScene.</summary>
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Stand-in's own: runs code that creates objects (a scene or prefabs); they wake only afterwards.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            var created = built.ToArray();
            built.Clear();
            foreach (var go in created)
            {
                if (go.destroyed || go.IsAsset || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.awoken) WakeComponent(mb);
            }
        }

        /// <summary>Stand-in's own: a prefab root, an asset that is never woken, found or unloaded.</summary>
        public static GameObject Prefab(string name, bool rect = false)
        {
            var go = new GameObject(name, rect);
            go.isAsset = true;
            return go;
        }

        /// <summary>Stand-in's own: steps one frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt = 1f / 60f)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Triggers();
            foreach (var mb in starts.ToArray())
            {
                if (mb.destroyed || !mb.isActiveAndEnabled || mb.started) continue;
                starts.Remove(mb);
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (var co in routines.ToArray())
            {
                if (co.done) { routines.Remove(co); continue; }
                if (co.frame < frame && co.Ready()) Guard(co.Advance);
            }
            routines.RemoveAll(co => co.done);
            EndOfFrame();
            Input.down.Clear();
        }

        /// <summary>Stand-in's own: steps frames of 1/60 s for the given seconds of unscaled time.</summary>
        public static void Wait(float seconds)
        {
            int n = Mathf.Max(1, Mathf.RoundToInt(seconds * 60f));
            for (int i = 0; i < n && !quitRequested; i++) Step();
        }

        /// <summary>Stand-in's own: the key is down during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.down.Add(key); }

        /// <summary>Stand-in's own: the app leaves (true) or comes back (false).</summary>
        public static void PauseApp(bool pause) { Broadcast("OnApplicationPause", pause); }

        /// <summary>Stand-in's own: clears every object, routine, scene and time for a fresh world.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) go.destroyed = true;
            foreach (var go in objects) foreach (var c in go.components) c.destroyed = true;
            objects.Clear(); destroyQueue.Clear(); routines.Clear(); starts.Clear(); built.Clear();
            scenes.Clear(); contacts.Clear(); errors.Clear(); Input.down.Clear();
            pendingScene = null; activeScene = null; quitRequested = false; building = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            PlayerPrefs.Reload();
            GooglePlayGames.PlayGamesPlatform.Instance.Clear();
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building - cloning > 0) built.Add(go);
        }

        internal static void Broadcast(string message, object arg = null)
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Call(mb, message, arg);
        }

        internal static void Wake(GameObject go)
        {
            if (building > 0 || go.IsAsset || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) WakeComponent(c);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Wake(child.gameObject);
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
                if (!mb.started && !starts.Contains(mb)) starts.Add(mb);
            }
        }

        internal static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb.awoken) continue;
                mb.StopAllCoroutines();
                if (mb.enabled) Call(mb, "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Disable(child.gameObject);
        }

        internal static void Reparented(GameObject go, bool wasActive)
        {
            if (building > 0 || go.IsAsset) return;
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Wake(go);
            else if (!now && wasActive) Disable(go);
        }

        static void EndOfFrame()
        {
            DestroyQueued();
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keepOnLoad && !go.isAsset) destroyQueue.Add(go);
            DestroyQueued();
            contacts.Clear();
            activeScene = name;
            Build(scenes[name]);
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject go) DestroyTree(go);
                    else if (o is Component c)
                    {
                        if (c is MonoBehaviour mb && mb.awoken)
                        {
                            mb.StopAllCoroutines();
                            if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                            Call(mb, "OnDestroy");
                        }
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                    }
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            var tree = new List<GameObject>();
            Collect(go.transform, tree);
            if (go.activeInHierarchy && !go.IsAsset) Disable(go);
            foreach (var g in tree)
            {
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken) { mb.StopAllCoroutines(); Call(mb, "OnDestroy"); }
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t.children) Collect(c, list);
        }

        static void Triggers()
        {
            var cols = new List<BoxCollider2D>();
            foreach (var go in objects)
                if (!go.destroyed && !go.IsAsset && go.activeInHierarchy)
                    foreach (var c in go.components) if (c is BoxCollider2D b && b.enabled) cols.Add(b);
            contacts.RemoveWhere(p => !cols.Contains(p.Item1) || !cols.Contains(p.Item2));
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    var a = cols[i]; var b = cols[j];
                    if (a.gameObject == b.gameObject) continue;
                    var key = (a, b);
                    if (a.Overlaps(b))
                    {
                        string msg = contacts.Add(key) ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        a.gameObject.SendMessage(msg, b);
                        b.gameObject.SendMessage(msg, a);
                    }
                    else if (contacts.Remove(key))
                    {
                        a.gameObject.SendMessage("OnTriggerExit2D", b);
                        b.gameObject.SendMessage("OnTriggerExit2D", a);
                    }
                }
        }

        /// <summary>Calls a message by name: the object's class first, then its bases, private ones too.</summary>
        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            if (mb.destroyed) return;
            var key = (mb.GetType(), name);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = key.Item1; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                messages[key] = m;
            }
            if (m == null) return;
            // A message method that returns IEnumerator, such as Start or OnTriggerEnter2D, is run
            // as a coroutine by Unity; here the returned enumerator is dropped, so the body of
            // such a method never runs.
            Guard(() => m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>Runs game code as the engine would: an exception is logged and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors.Add(e);
                Console.Error.WriteLine("Exception: " + e);
            }
        }
    }
}
