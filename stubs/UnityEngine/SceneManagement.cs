// Stand-in for the Unity engine's UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode): scenes by
// name, loaded and unloaded sync or async, Single or Additive. No scene files exist: SceneManager.SceneContent
// (stand-in only) holds, per scene name, the action that builds the scene's objects when it loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int lastHandle;
        internal readonly int handle = ++lastHandle;
        internal readonly string name;
        internal bool loaded;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        internal SceneData Data => data != null && SceneManager.IsLive(data) ? data : null;

        public string name => data?.name;
        public string path => data == null ? null : "Assets/" + data.name + ".unity";
        /// <summary>
        /// Always -1 in this stub. Unity gives a scene listed in the build settings its index
        /// there.
        /// </summary>
        public int buildIndex => -1;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var d = Data;
            return d == null ? new GameObject[0]
                : EngineLoop.gameObjects.Where(g => !g.destroyed && g.transform.parent == null && g.ownScene == d).ToArray();
        }

        public bool Equals(Scene other) => data == other.data;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => data?.handle ?? 0;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> SceneContent = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static SceneData active, loading, dontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() => ResetScenes();

        // Back to one empty scene (what a player starts with before the first scene loads).
        internal static void ResetScenes()
        {
            scenes.Clear();
            SceneContent.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            loading = dontDestroy = null;
            active = new SceneData("Untitled") { loaded = true };
            scenes.Add(active);
        }

        internal static bool IsLive(SceneData d) => d == dontDestroy || scenes.Contains(d);
        internal static SceneData SceneForNew() => loading ?? active;
        internal static void MoveToDontDestroyOnLoad(GameObject go) => go.ownScene = dontDestroy ??= new SceneData("DontDestroyOnLoad") { loaded = true };

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index]);
        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(scenes.FirstOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            var d = scene.Data;
            if (d == null || !d.loaded || d == dontDestroy) return false;
            SetActive(d);
            return true;
        }
        static void SetActive(SceneData d)
        {
            if (d == active) return;
            var old = active;
            active = d;
            Raise(activeSceneChanged, h => h(new Scene(old), new Scene(d)));
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// This stub loads at once and makes a scene for any name, running the name's SceneContent
        /// entry if there is one. Unity loads on the next frame and logs an error for a name not in
        /// the build settings.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var d = new SceneData(sceneName);
            scenes.Add(d);
            Activate(d, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var d = new SceneData(sceneName);
            scenes.Add(d);
            var op = new AsyncOperation();
            op.Schedule(() => { if (scenes.Contains(d)) Activate(d, mode); });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var d = scene.Data;
            if (d == null || d == dontDestroy) return null;
            if (d.loaded && scenes.Count(s => s.loaded) <= 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + d.name + " is not supported.");
                return null;
            }
            var op = new AsyncOperation();
            op.Schedule(() => { if (scenes.Contains(d)) Unload(d); });
            return op;
        }

        // The scene's content is built while it is the scene new objects go into; then it is loaded.
        static void Activate(SceneData d, LoadSceneMode mode)
        {
            var outer = loading;
            loading = d;
            try
            {
                if (mode == LoadSceneMode.Single) foreach (var s in scenes.ToArray()) if (s != d) Unload(s);
                if (SceneContent.TryGetValue(d.name, out var build)) EngineLoop.Guard(build);
            }
            finally { loading = outer; }
            d.loaded = true;
            if (mode == LoadSceneMode.Single || active == null) SetActive(d);
            Raise(sceneLoaded, h => h(new Scene(d), mode));
        }

        static void Unload(SceneData d)
        {
            foreach (var go in new Scene(d).GetRootGameObjects()) EngineLoop.Guard(() => EngineLoop.DestroyNow(go));
            scenes.Remove(d);
            if (active == d)
            {
                active = scenes.FirstOrDefault(s => s.loaded);
                if (active != null) Raise(activeSceneChanged, h => h(new Scene(d), new Scene(active)));
            }
            d.loaded = false;
            Raise(sceneUnloaded, h => h(new Scene(d)));
        }

        static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (T h in handlers.GetInvocationList()) EngineLoop.Guard(() => call(h));
        }
    }
}
