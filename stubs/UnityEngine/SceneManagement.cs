// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders the host registers
// (EngineHost.RegisterScene), loaded by name or build index, singly or additively, at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    class SceneData
    {
        static int handles;
        public string name;
        public int buildIndex;
        public bool isLoaded;
        public readonly int handle = ++handles;
        public SceneData(string name, int buildIndex, bool isLoaded) { this.name = name; this.buildIndex = buildIndex; this.isLoaded = isLoaded; }
    }

    public struct Scene
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public int handle => data?.handle ?? 0;
        /// <summary>
        /// Returns the root objects of any scene, loaded or not, whereas Unity throws an
        /// ArgumentException when the scene is not loaded.
        /// </summary>
        public GameObject[] GetRootGameObjects() { SceneData d = data; return GameObject.live.Where(g => g.transform.parent == null && g.ownScene == d).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> registered = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static SceneData activeScene, dontDestroyScene, prefabScene, creatingIn;
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static float loadTime;
        static readonly List<Action> pending = new List<Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            registered.Clear(); pending.Clear(); loaded.Clear();
            sceneLoaded = null; sceneUnloaded = null; creatingIn = null;
            activeScene = new SceneData("Untitled", -1, true);
            loaded.Add(activeScene);
            dontDestroyScene = new SceneData("DontDestroyOnLoad", -1, true);
            prefabScene = new SceneData("Prefabs", -1, false);
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() => new Scene(activeScene);
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(() => Load(Find(sceneName), mode));
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => pending.Add(() => Load(sceneBuildIndex, mode));
        /// <summary>
        /// A name that is not registered still yields an operation here, which finishes without
        /// loading anything; Unity logs the error and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(Find(sceneName), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            void Try()
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) { pending.Add(Try); return; }
                Load(sceneBuildIndex, mode);
                op.Finish();
            }
            pending.Add(Try);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (loaded.Count > 1) return Unload(loaded.FirstOrDefault(s => new Scene(s) == scene));
            Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
            return null;
        }

        static int Find(string name)
        {
            foreach (var r in registered) if (r.Value.Key == name) return r.Key;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        internal static void ProcessPending()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now) a();
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (!registered.TryGetValue(index, out var entry)) return;
            if (mode == LoadSceneMode.Single) foreach (SceneData s in loaded.ToArray()) Unload(s);
            var scene = new SceneData(entry.Key, index, false);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) { activeScene = scene; loadTime = Time.time; }
            creatingIn = scene;
            try { entry.Value(); }
            finally { creatingIn = null; }
            scene.isLoaded = true;
            foreach (GameObject root in new Scene(scene).GetRootGameObjects()) EngineHost.Wake(root);
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }

        static AsyncOperation Unload(SceneData scene)
        {
            var op = new AsyncOperation();
            if (scene != null)
            {
                foreach (GameObject root in new Scene(scene).GetRootGameObjects()) EngineHost.DestroyNow(root);
                scene.isLoaded = false;
                loaded.Remove(scene);
                if (activeScene == scene) activeScene = loaded.FirstOrDefault() ?? scene;
                sceneUnloaded?.Invoke(new Scene(scene));
            }
            op.Finish();
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
