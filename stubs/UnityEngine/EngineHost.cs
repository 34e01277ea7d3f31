// Stand-in for Unity's player loop (engine stand-in): the world, the frame, messages, Invoke, coroutines, level loads; the host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Pending { public MonoBehaviour owner; public string name; public double due; public int seq; }

        internal static readonly List<GameObject> all = new List<GameObject>(), built = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<string> shots = new List<string>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool building, inFixed, quiet;
        internal static int created, frame, pendingLevel = -1, loadedLevel;
        internal static double time, fixedTime, realtime, levelTime, dt, timeScale = 1;
        const double Eps = 1e-6;

        public static bool QuitRequested;
        public static List<string> Log = new List<string>();
        public static Action<string> Output = Console.WriteLine;
        public static IEnumerable<GameObject> Objects { get { return all.Where(g => !g.prefab).ToArray(); } }
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;
        public static bool escape;

        internal static void Print(string line)
        {
            if (quiet) return;
            Log.Add(line);
            Output?.Invoke(line);
        }

        public static void Reset(string dataPath)
        {
            quiet = true;
            try { foreach (var g in all.ToArray()) if (g.transform.parent is null) DestroyNow(g); }
            finally { quiet = false; }
            all.Clear(); built.Clear(); comps.Clear(); invokes.Clear(); routines.Clear(); pendingDestroys.Clear(); shots.Clear();
            building = inFixed = false;
            frame = 0; pendingLevel = -1; loadedLevel = 0;
            time = fixedTime = realtime = levelTime = dt = 0; timeScale = 1;
            touches = new Touch[0]; acceleration = new Vector3(0, 0, 0); escape = false;
            QuitRequested = false; Log.Clear();
            Screen.SetResolution(576, 1024, true);
            Collider2D.touching.Clear();
            GUI.Reset();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
        }

        public static void RegisterLevel(int n, Action build) { levels[n] = build; }

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name);
            g.prefab = true; g.deferred = false; built.Remove(g);
            return g;
        }

        public static void Wait(float seconds)
        {
            // Time passes here only in whole 60 Hz frames, unlike Unity's variable frame time:
            // Wait(0.5f) runs 30 frames, and a wait shorter than 1/120 second runs none.
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", true, paused); }

        static MonoBehaviour[] Running() { return comps.OfType<MonoBehaviour>().Where(b => b.live && b.started).ToArray(); }
        static void Each(string message)
        {
            foreach (var b in Running()) if (b.live) Call(b, message);
        }

        public static void Frame()
        {
            frame++;
            dt = timeScale / 60.0;
            time += dt; levelTime += dt; realtime += 1 / 60.0;
            foreach (var b in comps.OfType<MonoBehaviour>().Where(b => b.live && !b.started).ToArray())
                if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            while (fixedTime + 0.02 <= time + Eps)
            {
                fixedTime += 0.02;
                inFixed = true;
                try { Each("FixedUpdate"); Collider2D.Step(); }
                finally { inFixed = false; }
            }
            Each("Update");
            foreach (var i in invokes.Where(i => i.due <= time + Eps).OrderBy(i => i.due).ThenBy(i => i.seq).ToArray())
            {
                if (!invokes.Remove(i) || i.owner.destroyed) continue;
                if (!Call(i.owner, i.name)) Debug.LogError("Invoke: no method " + i.name + " on " + i.owner.GetType().Name);
            }
            RunCoroutines(false);
            Each("LateUpdate");
            GUI.BeginPass();
            try { Each("OnGUI"); }
            finally { GUI.EndPass(); }
            RunCoroutines(true);
            foreach (var s in shots.ToArray()) Application.WriteScreenshot(s);
            shots.Clear();
            foreach (var d in pendingDestroys.Where(d => d.Value <= time + Eps).ToArray())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel >= 0) LoadNow();
        }

        static void LoadNow()
        {
            int n = pendingLevel;
            pendingLevel = -1;
            foreach (var g in all.ToArray())
                if (!g.prefab && !g.destroyed && g.transform.parent is null && !g.kept) DestroyNow(g);
            loadedLevel = n; levelTime = 0;
            if (!levels.TryGetValue(n, out var build)) { Debug.LogError("LoadLevel: no level " + n + " is registered"); return; }
            building = true; built.Clear();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = false; }
            var list = built.ToArray();
            built.Clear();
            foreach (var g in list) g.deferred = false;
            foreach (var g in list) foreach (var c in g.comps.ToArray()) Sync(c);
            Broadcast("OnLevelWasLoaded", true, n);
        }

        internal static void Broadcast(string message, bool hasArg = false, object arg = null)
        {
            foreach (var b in comps.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed && b.awoken && !b.go.prefab && b.go.activeInHierarchy) Call(b, message, hasArg, arg);
        }

        // Runs Awake / OnEnable / OnDisable as the component's state asks.
        internal static void Sync(Component c)
        {
            if (c.destroyed || c.go.prefab || c.go.deferred) return;
            bool act = c.go.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour m) Call(m, "Awake");
            }
            if (c is Behaviour b && !b.destroyed && b.awoken)
            {
                bool want = b.go.activeInHierarchy && b.on;
                if (want != b.live)
                {
                    b.live = want;
                    if (b is MonoBehaviour mb) Call(mb, want ? "OnEnable" : "OnDisable");
                }
            }
            if (!c.go.activeInHierarchy) foreach (var r in routines) if (ReferenceEquals(r.owner, c)) r.done = true;
        }

        internal static MethodInfo Find(Type type, string name, bool hasArg)
        {
            var key = (type, name, hasArg);
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .Where(m => m.Name == name && m.GetParameters().Length <= (hasArg ? 1 : 0)).ToArray();
                if (ms.Length == 0) continue;
                found = ms.OrderByDescending(m => m.GetParameters().Length).First();
                break;
            }
            return methods[key] = found;
        }

        // Calls a message on a behaviour; exceptions are logged as Unity does. False when it has no such method.
        internal static bool Call(MonoBehaviour b, string name, bool hasArg = false, object arg = null)
        {
            var m = Find(b.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) StartCoroutine(b, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogError(b.GetType().Name + "." + name + ": the argument does not fit (" + e.Message + ")"); }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator e)
        {
            if (e == null) return null;
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: " + b.name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = b, routine = e };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            c.wait = c.routine.Current;
            c.frame = frame;
            if (c.wait is IEnumerator nested) c.wait = StartCoroutine(c.owner, nested);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.frame >= frame) return false;
            // A WWW is finished on the first check after the frame it was yielded in, so it never
            // takes more than one frame here, unlike Unity, where the coroutine waits for the
            // download.
            if (c.wait is WWW www) { www.Finish(); return true; }
            if (c.wait is Coroutine other) return other.done;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (!c.done && c.owner.destroyed) c.done = true;
                if (!c.done && Ready(c, endOfFrame)) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o) || o.dying) return;
            o.dying = true;
            if (o is GameObject g)
            {
                var tree = g.Tree().ToArray();
                foreach (var c in tree.SelectMany(x => x.comps).ToArray())
                    if (c is Behaviour b && b.live) { b.live = false; if (b is MonoBehaviour m) Call(m, "OnDisable"); }
                foreach (var c in tree.SelectMany(x => x.comps).ToArray())
                    if (c.awoken && !c.destroyed && c is MonoBehaviour m) Call(m, "OnDestroy");
                foreach (var x in tree)
                {
                    foreach (var c in x.comps) Kill(c);
                    x.destroyed = true;
                    all.Remove(x);
                }
                g.transform.parentRaw = null;
            }
            else if (o is Transform) { o.dying = false; Debug.LogError("Destroy: a Transform goes only with its GameObject"); }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.live) { b.live = false; if (b is MonoBehaviour m) Call(m, "OnDisable"); }
                if (c.awoken && c is MonoBehaviour mb) Call(mb, "OnDestroy");
                Kill(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            comps.Remove(c);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
            foreach (var r in routines) if (ReferenceEquals(r.owner, c)) r.done = true;
        }
    }
}
