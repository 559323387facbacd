// Stand-in for the Unity engine (not the real engine): scenes are filled by the host's EngineHost.SceneBuilder at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name => sceneName ?? "";
        public string path => "Assets/Scenes/" + name + ".unity";
        /// <summary>
        /// This is always -1, unlike Unity, which gives a scene's index in the build settings.
        /// </summary>
        public int buildIndex => -1;
        public bool isLoaded => sceneName != null;
        public bool IsValid() { return sceneName != null; }
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            return Runtime.objects.Where(g => !g.destroyed && !g.isPrefab && !g.dontDestroy && g.transform.parent == null).ToArray();
        }
        public bool Equals(Scene other) { return sceneName == other.sceneName; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return name.GetHashCode(); }
        public static bool operator ==(Scene a, Scene b) { return a.Equals(b); }
        public static bool operator !=(Scene a, Scene b) { return !a.Equals(b); }
    }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        /// <summary>
        /// This stays 1 even after additive loads, unlike Unity, which counts every loaded scene.
        /// </summary>
        public static int sceneCount => 1;
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = sceneName, additive = mode == LoadSceneMode.Additive };
            pending.Add(op);
            return op;
        }

        internal static void ResetState() { pending.Clear(); active = default(Scene); }

        internal static void ProcessPending()
        {
            while (pending.Count > 0 && pending[0].allowSceneActivation)
            {
                var op = pending[0];
                pending.RemoveAt(0);
                Load(op.sceneName, op.additive);
                op.Complete();
            }
        }

        static void Load(string name, bool additive)
        {
            if (!additive)
            {
                var old = active;
                foreach (var go in Runtime.objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.dontDestroy && !go.isPrefab) Runtime.DestroyNow(go);
                Runtime.pendingDestroy.RemoveAll(p => Object.IsNull(p.Key));
                if (old.IsValid()) try { sceneUnloaded?.Invoke(old); } catch (Exception e) { Runtime.Report(e); }
                active = new Scene(name);
                Time.levelLoadTime = Time.time;
            }
            Runtime.deferred = new List<MonoBehaviour>();
            try { EngineHost.SceneBuilder?.Invoke(name); }
            catch (Exception e) { Runtime.Report(e); }
            finally { Runtime.FlushDeferred(); }
            try { sceneLoaded?.Invoke(new Scene(name), additive ? LoadSceneMode.Additive : LoadSceneMode.Single); }
            catch (Exception e) { Runtime.Report(e); }
        }
    }
}
