// Stand-in for the Unity engine (not the real engine): the frame loop the host drives (EngineHost) and the engine's bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30;
        public static Action<string> SceneBuilder;
        public static SystemLanguage Language = SystemLanguage.English;
        public static string PlayerPrefsPath = "PlayerPrefs.json";
        public static bool QuitRequested;   // set by Quit() (Application.Quit)

        public static void Frame() { Runtime.Frame(); }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }
        public static void RunFor(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < n; i++) { Runtime.Frame(); Thread.Sleep(1); }
        }
        public static bool RunUntil(Func<bool> condition, float realTimeoutSeconds = 10)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.Elapsed.TotalSeconds > realTimeoutSeconds) return false;
                Runtime.Frame();
                Thread.Sleep(1);
            }
            return true;
        }
        public static void RegisterPrefab(string resourcesPath, GameObject prefab)
        {
            MakePrefab(prefab);
            Runtime.prefabs[Resources.Normalize(resourcesPath)] = prefab;
        }
        // Marks an object as a prefab: inactive, kept out of the scene (not destroyed by scene loads).
        public static GameObject MakePrefab(GameObject prefab)
        {
            if (prefab.activeSelf) prefab.SetActive(false);
            prefab.isPrefab = true;
            return prefab;
        }
        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
        public static void SetMouse(Vector3 position, bool button0Down) { Input.mousePositionValue = position; Input.Set(KeyCode.Mouse0, button0Down); }
        public static void Quit()
        {
            foreach (var b in Runtime.behaviours.ToArray())
                if (b.isActiveAndEnabled) Runtime.CallLifecycle(b, "OnApplicationQuit");
            QuitRequested = true;
        }
        public static void Reset()
        {
            foreach (var go in Runtime.objects.ToArray()) if (go.transform.parent == null) Runtime.DestroyNow(go);
            Runtime.objects.Clear(); Runtime.behaviours.Clear(); Runtime.coroutines.Clear(); Runtime.invokes.Clear();
            Runtime.pendingDestroy.Clear(); Runtime.prefabs.Clear(); Runtime.deferred = null;
            UnityEngine.SceneManagement.SceneManager.ResetState();
            Resources.cache.Clear();
            SceneBuilder = null;
            Input.Clear();
            Time.timeScale = 1;
            Application.ClearHandlers();
            Debug.unityLogger.logEnabled = true;
            PlayerPrefs.Unload();
            QuitRequested = false;
        }
    }

    internal static class Runtime
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static List<MonoBehaviour> deferred;  // while a scene is built, Awake/OnEnable wait here
        internal static int mainThreadId = Thread.CurrentThread.ManagedThreadId;
        internal static bool inFrame;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public float repeat; }

        // ---------- reflection ----------
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            lock (methodCache)
            {
                if (methodCache.TryGetValue((type, name, argCount), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                    if (m != null) break;
                }
                methodCache[(type, name, argCount)] = m;
                return m;
            }
        }

        static bool Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(b, args);
                // Any method called here that returns an IEnumerator is started as a coroutine,
                // Awake, Update and Invoke targets included; Unity runs only some event functions,
                // such as Start, as coroutines and logs an error for an Update coroutine.
                if (r is IEnumerator e) StartCoroutine(b, e, null);
            }
            catch (Exception e) { Report(e); }
            return true;
        }
        internal static bool CallLifecycle(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            return m != null && Call(b, m, null);
        }
        internal static bool CallMessage(MonoBehaviour b, string name, object arg)
        {
            if (arg != null)
            {
                var m1 = FindMethod(b.GetType(), name, 1);
                if (m1 != null && (m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) return Call(b, m1, new[] { arg });
            }
            var m0 = FindMethod(b.GetType(), name, 0);
            if (m0 != null) return Call(b, m0, null);
            if (arg == null) { var m1 = FindMethod(b.GetType(), name, 1); if (m1 != null) return Call(b, m1, new object[] { null }); }
            return false;
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (Debug.unityLogger.logEnabled) Console.Out.WriteLine(e.ToString());
            Application.Raise(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        // ---------- lifecycle ----------
        internal static void Wake(MonoBehaviour b)
        {
            if (deferred != null) { deferred.Add(b); return; }
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; CallLifecycle(b, "Awake"); }
            if (!b.destroyed && b.enabledFlag && !b.enabledCalled && b.gameObject.activeInHierarchy) { b.enabledCalled = true; CallLifecycle(b, "OnEnable"); }
        }
        internal static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            CallLifecycle(b, "OnDisable");
        }
        internal static void Activate(GameObject go)
        {
            foreach (var g in go.Hierarchy(false).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb) Wake(mb);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var g in go.Hierarchy(false).ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Disable(mb);
                        foreach (var co in coroutines.ToArray()) if (co.owner == mb) co.Stop();
                    }
        }
        internal static void FlushDeferred()
        {
            var list = deferred;
            deferred = null;
            if (list != null) foreach (var b in list) Wake(b);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var all = go.Hierarchy(true).ToList();
                foreach (var g in all) foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) Disable(mb);
                foreach (var g in all) foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) CallLifecycle(mb, "OnDestroy");
                foreach (var g in all)
                {
                    foreach (var c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) CallLifecycle(mb, "OnDestroy");
                }
                Forget(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                behaviours.Remove(mb);
                foreach (var co in coroutines.ToArray()) if (co.owner == mb) co.Stop();
                invokes.RemoveAll(i => i.owner == mb);
            }
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        static void StepCoroutines(Func<Coroutine, bool> phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (co.lastStepFrame == Time.frameCount && !(co.wait is WaitForEndOfFrame)) continue;
                if (phase(co)) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
        // ---------- the frame ----------
        internal static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Frame called from inside a frame");
            inFrame = true;
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
            try
            {
                Time.BeginFrame();
                Input.BeginFrame();
                var snapshot = behaviours.ToArray();
                foreach (var b in snapshot)
                    if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; CallLifecycle(b, "Start"); }
                // FixedUpdate runs exactly once per frame here, just before Update, whatever the
                // frame's length; in Unity it runs on a fixed timestep, zero or more times per
                // frame.
                foreach (var b in snapshot) if (b.started && b.isActiveAndEnabled) CallLifecycle(b, "FixedUpdate");
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.activeInHierarchy)
                        foreach (var c in go.components.ToArray())
                            try { c.EngineTick(Time.deltaTime); } catch (Exception e) { Report(e); }
                StepCoroutines(co => co.wait is WaitForFixedUpdate);
                foreach (var b in snapshot) if (b.started && b.isActiveAndEnabled) CallLifecycle(b, "Update");
                StepCoroutines(co => co.Ready());
                foreach (var inv in invokes.ToArray())
                {
                    if (!invokes.Contains(inv) || Time.exact + 1e-6 < inv.at) continue;
                    if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, 1e-4f); else invokes.Remove(inv);
                    if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                    var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                    if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    else Call(inv.owner, m, null);
                }
                foreach (var b in snapshot) if (b.started && b.isActiveAndEnabled) CallLifecycle(b, "LateUpdate");
                StepCoroutines(co => co.wait is WaitForEndOfFrame);
                foreach (var p in pendingDestroy.ToArray())
                    if (p.Value <= Time.exact + 1e-6) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
                UnityEngine.SceneManagement.SceneManager.ProcessPending();
            }
            finally { inFrame = false; }
        }
    }
}
