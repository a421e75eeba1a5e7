// Stand-in for the Unity engine's player loop (UnityEngine): the host calls EngineLoop.RunFrame once per frame; it runs the MonoBehaviour lifecycle, coroutines, Invoke timers, animations, OnGUI, destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static int suspendLifecycle;

        class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

        // Host API: called with the scene name (and mode) when the game asks for a scene; the host builds that scene's objects.
        // Before a Single-mode load the engine has already destroyed every object not marked DontDestroyOnLoad.
        public static Action<string, LoadSceneMode> SceneLoader;
        // Host API: where Debug output goes (default: console).
        public static Action<LogType, string> LogSink = (type, msg) => Console.WriteLine(type == LogType.Log ? msg : "[" + type + "] " + msg);
        // Host API: when true, an exception in a game callback is rethrown instead of logged.
        public static bool ThrowExceptions;

        public static IReadOnlyList<GameObject> AllObjects { get { return objects.Where(g => !g.isDestroyed).ToList(); } }

        static readonly List<GameObject> assets = new List<GameObject>();

        internal static void Register(GameObject g) { objects.Add(g); }

        // Takes a hierarchy out of the scene to serve as an asset (prefab) for Instantiate.
        internal static void MakeAsset(GameObject g, bool active)
        {
            foreach (var x in g.SelfAndDescendants(true).ToList()) { objects.Remove(x); x.isAsset = true; }
            if (!assets.Contains(g)) assets.Add(g);
            g.activeSelf_ = active;
        }
        internal static IEnumerable<Object> AssetObjects(Type type)
        {
            foreach (var a in assets.Where(a => !a.isDestroyed))
                foreach (var g in a.SelfAndDescendants(true))
                {
                    if (type.IsInstanceOfType(g)) yield return g;
                    foreach (var c in g.components) if (type.IsInstanceOfType(c)) yield return c;
                }
        }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.isDestroyed).ToArray(); }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var g in LiveObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (var c in g.components.ToArray())
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static void Call(MonoBehaviour mb, string message)
        {
            var m = Messages.Lifecycle(mb.GetType(), message);
            if (m == null) return;
            // A Start (or other message) written as IEnumerator runs as a coroutine, as in the engine.
            try { if (m.Invoke(mb, null) is System.Collections.IEnumerator routine) mb.StartCoroutine(routine); }
            catch (System.Reflection.TargetInvocationException e) { Report(e); }
        }

        // An exception thrown by game code: logged (as the engine does), or rethrown when ThrowExceptions is set.
        internal static void Report(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
            if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        // Awake (once) and OnEnable for a behaviour on an active GameObject.
        internal static void Awaken(Component c)
        {
            if (suspendLifecycle > 0 || c.isDestroyed || c.go.isAsset) return;
            if (!(c is MonoBehaviour mb)) { c.EngineEnable(); return; }
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.enabledState && !mb.isDestroyed && mb.go.activeInHierarchy) { mb.enabledState = true; Call(mb, "OnEnable"); }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledState) return;
            mb.enabledState = false;
            Call(mb, "OnDisable");
        }

        internal static void Activate(GameObject root)
        {
            if (suspendLifecycle > 0 || root.isAsset || !root.activeInHierarchy) return;
            foreach (var g in root.SelfAndDescendants(false).ToList())
                foreach (var c in g.components.ToArray())
                    if (g.activeInHierarchy) Awaken(c);
        }

        internal static void Deactivate(GameObject root)
        {
            if (suspendLifecycle > 0) return;
            foreach (var g in root.SelfAndDescendants(true).ToList())
            {
                if (g.activeInHierarchy) continue;
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) { Disable(mb); mb.StopAllCoroutines(); }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroy.Add((obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                // As in the engine, every script of the object is disabled before its components go.
                foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
                g.transform.SetParent(null, false);
                g.isDestroyed = true;
                g.transform.isDestroyed = true;
                objects.Remove(g);
            }
            else if (obj is Transform t) { if (t.gameObject != null) DestroyNow(t.gameObject); }
            else if (obj is Component c) DestroyComponent(c);
            else obj.isDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.isDestroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.isDestroyed = true;
            c.go?.components.Remove(c);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) { invokes.Add(new Invocation { target = mb, method = method, at = Time.time + delay, repeat = repeat }); }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return invokes.Any(i => i.target == (object)mb && (method == null || i.method == method)); }

        internal static void RequestSceneLoad(string name, LoadSceneMode mode, AsyncOperation op) { pendingLoads.Add((name, mode, op)); }

        // Destroys every scene object except those marked DontDestroyOnLoad (and their children).
        public static void ClearScene()
        {
            foreach (var g in LiveObjects().Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
            pendingDestroy.RemoveAll(p => p.obj.isDestroyed);
        }

        // Loads a scene at once: clears the scene (Single mode), sets the active scene name, hands the name to SceneLoader.
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) { ClearScene(); SceneManager.activeName = name; Time.levelLoadTime = Time.time; }
            SceneManager.loadedCount++;
            SceneLoader?.Invoke(name, mode);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (!g.isDestroyed && g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is MonoBehaviour mb && !mb.isDestroyed && mb.enabledState) list.Add(mb);
            return list;
        }

        static bool Live(MonoBehaviour mb) { return !mb.isDestroyed && mb.enabledState && mb.go.activeInHierarchy; }

        static void StartPending()
        {
            foreach (var mb in Behaviours())
                if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start"); }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            var all = objects.ToArray().Where(g => !g.isDestroyed).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).SelectMany(mb => mb.coroutines.ToArray()).ToList();
            foreach (var c in all) if (c.Ready(endOfFrame)) c.Step();
        }

        // Host API: runs one frame of deltaTime seconds (0 or less = 1/30 s).
        public static void RunFrame(float deltaTime = 0f)
        {
            // Time advances by the host's figure, not by wall-clock time as in Unity, so a frame's
            // deltaTime is exactly what was passed in (or 1/30 s when that is 0 or less).
            if (deltaTime <= 0f) deltaTime = 1f / 30f;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            StartPending();
            foreach (var inv in invokes.Where(i => Time.time >= i.at).ToList())
            {
                if (inv.target.isDestroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                var m = Messages.Find(inv.target.GetType(), inv.method, null);
                if (m != null) Messages.Invoke(inv.target, m, null);
            }
            // FixedUpdate is called once per frame here, on the same deltaTime as Update, unlike
            // Unity, which runs it on its own fixed timestep and so may call it zero or several
            // times in one frame.
            foreach (var mb in Behaviours()) { if (!Live(mb)) continue; if (!mb.started) { mb.started = true; Call(mb, "Start"); } Call(mb, "FixedUpdate"); }
            foreach (var mb in Behaviours()) if (Live(mb)) Call(mb, "Update");
            RunCoroutines(false);
            Animation.StepAll(Time.deltaTime);
            foreach (var mb in Behaviours()) if (Live(mb) && mb.started) Call(mb, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI is called once per frame here, unlike Unity, which calls it once for each GUI
            // event (layout, repaint, and each input event), so usually more than once a frame.
            foreach (var mb in Behaviours()) if (Live(mb) && mb.started) Call(mb, "OnGUI");
            GUI.EndFrame();
            RunCoroutines(true);
            foreach (var p in pendingDestroy.Where(p => p.at <= Time.time).ToList()) { pendingDestroy.Remove(p); DestroyNow(p.obj); }
            Input.EndFrame();
            ProcessSceneLoads();
        }

        static void ProcessSceneLoads()
        {
            foreach (var l in pendingLoads.ToList())
            {
                if (l.op != null && !l.op.allowSceneActivation) { l.op.progress = 0.9f; continue; }
                pendingLoads.Remove(l);
                LoadScene(l.name, l.mode);
                if (l.op != null) { l.op.progress = 1f; l.op.isDone = true; }
            }
        }
    }
}
