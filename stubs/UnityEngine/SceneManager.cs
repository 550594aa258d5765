// Stand-in for UnityEngine.SceneManagement (Unity is not available here): a registry of scenes that the
// host fills with builder code; LoadScene destroys the scene's objects but those kept by DontDestroyOnLoad
// and builds the new one at the end of the frame; LoadSceneAsync with progress and allowSceneActivation.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        public bool isLoaded { get { return handle == SceneRegistry.ActiveHandle; } }
        public bool IsValid() { return name != null; }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.Roots().Where(g => g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded
        {
            add { SceneRegistry.loaded += value; }
            remove { SceneRegistry.loaded -= value; }
        }
        public static int sceneCountInBuildSettings { get { return SceneRegistry.registry.Count; } }
        public static Scene GetActiveScene() { return SceneRegistry.active; }
        public static void LoadScene(int sceneBuildIndex) { SceneRegistry.Request(sceneBuildIndex, null, null); }
        public static void LoadScene(string sceneName) { SceneRegistry.Request(-1, sceneName, null); }
        /// <summary>
        /// The mode is ignored, so Additive also unloads the current scene here; Unity keeps the
        /// current scene loaded beside the new one when the mode is Additive.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return SceneRegistry.RequestAsync(sceneBuildIndex, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return SceneRegistry.RequestAsync(-1, sceneName); }
        /// <summary>
        /// The mode is ignored, as in LoadScene, so an Additive async load replaces the current
        /// scene here instead of adding to it as Unity does.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
    }
}

namespace UnityEngine
{
    /// <summary>The host's side of scene management: register scenes, and the engine's loading work.</summary>
    public static class SceneRegistry
    {
        internal sealed class Entry { public int index; public string name; public Action build; }

        internal static readonly List<Entry> registry = new List<Entry>();
        internal static Scene active = new Scene { handle = 1, buildIndex = -1, name = "Untitled" };
        internal static event Action<Scene, LoadSceneMode> loaded;
        static int nextHandle = 1;
        static Entry pending;
        static readonly List<KeyValuePair<AsyncOperation, Entry>> asyncOps = new List<KeyValuePair<AsyncOperation, Entry>>();

        internal static int ActiveHandle { get { return active.handle; } }

        /// <summary>Registers a scene of the build: its index, name and the code that builds its objects.</summary>
        public static void Register(int buildIndex, string name, Action build)
        {
            registry.RemoveAll(e => e.index == buildIndex || e.name == name);
            registry.Add(new Entry { index = buildIndex, name = name, build = build });
        }

        internal static Scene SceneOf(GameObject go)
        {
            return go.sceneHandle == active.handle ? active : new Scene { handle = go.sceneHandle, buildIndex = -1, name = "DontDestroyOnLoad" };
        }

        static Entry Lookup(int index, string name)
        {
            var e = registry.FirstOrDefault(x => name != null ? x.name == name : x.index == index);
            if (e == null)
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
            return e;
        }

        internal static void Request(int index, string name, AsyncOperation op)
        {
            var e = Lookup(index, name);
            if (e == null) return;
            pending = e;
            // Called outside a frame, the switch happens at once, before LoadScene returns; Unity
            // always completes LoadScene in the next frame.
            if (!Engine.InFrame) ProcessPending();
        }

        internal static AsyncOperation RequestAsync(int index, string name)
        {
            var op = new AsyncOperation();
            var e = Lookup(index, name);
            // An unknown scene still gets an AsyncOperation here, but it is never queued, advanced
            // or finished; Unity returns null instead.
            if (e != null) asyncOps.Add(new KeyValuePair<AsyncOperation, Entry>(op, e));
            return op;
        }

        /// <summary>Each frame an async load gets further; at 0.9 it waits for allowSceneActivation.</summary>
        internal static void AdvanceAsync()
        {
            foreach (var pair in asyncOps.ToArray())
            {
                var op = pair.Key;
                op.progressRaw = Mathf.Min(0.9f, op.progressRaw + 0.3f);
                if (op.progressRaw >= 0.9f && op.allowSceneActivation)
                {
                    asyncOps.Remove(pair);
                    pending = pair.Value;
                    pendingOp = op;
                }
            }
        }
        static AsyncOperation pendingOp;

        internal static void ProcessPending()
        {
            if (pending == null) return;
            var e = pending;
            pending = null;
            Engine.UnloadScene();
            active = new Scene { handle = ++nextHandle, buildIndex = e.index, name = e.name };
            Time.levelLoadTime = Time.time;
            Engine.BeginBuild();
            try { e.build?.Invoke(); }
            finally { Engine.EndBuild(); }
            var op = pendingOp;
            pendingOp = null;
            op?.Finish();
            loaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            registry.Clear();
            loaded = null;
            pending = null;
            pendingOp = null;
            asyncOps.Clear();
            active = new Scene { handle = ++nextHandle, buildIndex = -1, name = "Untitled" };
        }
    }
}
