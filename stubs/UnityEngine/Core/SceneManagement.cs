// Stand-in for Unity's SceneManager: scenes are built by builders the host registers per name and index; loads replace or add, async loads finish on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int nextHandle;
        public readonly int handle = ++nextHandle;
        public string name;
        public int buildIndex;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;
        /// <summary>
        /// The path is always built from the scene's name under Assets/Scenes. Unity reports the
        /// scene file's real path in the project.
        /// </summary>
        public string path => data == null ? "" : "Assets/Scenes/" + data.name + ".unity";
        public bool IsValid() => data != null;
        public GameObject[] GetRootGameObjects() { var d = data; return EngineHost.objects.Where(g => g.sceneData == d && !g.destroyed && g.transform.parent == null).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.handle ?? 0;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, (int index, Action build)> builders = new Dictionary<string, (int, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(AsyncOperation op, Action work, int frames)> operations = new List<(AsyncOperation, Action, int)>();
        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        static SceneData active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveData => active;
        internal static IEnumerable<SceneData> LoadedData => loaded.Append(DontDestroyScene);

        /// <summary>Registers the builder that makes a scene's objects (stand-in only: the host's part).</summary>
        public static void Register(string name, int buildIndex, Action build) => builders[name] = (buildIndex, build);

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => builders.Count;
        public static Scene GetActiveScene() => new Scene(active);
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data)) return false;
            var old = active;
            active = scene.data;
            EngineHost.Raise(activeSceneChanged, new Scene(old), scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int index) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == index));

        static string NameOf(int index) => builders.FirstOrDefault(b => b.Value.index == index).Key;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex) ?? sceneBuildIndex.ToString(), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex) ?? sceneBuildIndex.ToString(), mode);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName)) operations.Add((new AsyncOperation(), () => LoadNow(sceneName, mode), 1));
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex) ?? sceneBuildIndex.ToString(), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation();
            operations.Add((op, () => LoadNow(sceneName, mode), 2));
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(loaded.FirstOrDefault(s => s.name == sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(loaded.Contains(scene.data) ? scene.data : null);

        static bool Known(string name)
        {
            if (builders.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        /// <summary>
        /// Any loaded scene is queued for unloading here, the only loaded one included. Unity
        /// refuses to unload the last loaded scene and returns null.
        /// </summary>
        static AsyncOperation Unload(SceneData scene)
        {
            if (scene == null) return null;
            var op = new AsyncOperation();
            operations.Add((op, () => UnloadNow(scene), 1));
            return op;
        }

        /// <summary>Advances pending loads and unloads; called once a frame by the loop.</summary>
        internal static void Step()
        {
            foreach (var entry in operations.ToList())
            {
                operations.Remove(entry);
                if (entry.frames > 1 || !entry.op.allowSceneActivation)
                {
                    entry.op.progress = 0.9f;
                    operations.Add((entry.op, entry.work, entry.frames - 1));
                    continue;
                }
                entry.work();
                entry.op.Finish();
            }
        }

        /// <summary>Loads a registered scene at once: Single destroys every root object not kept by DontDestroyOnLoad.</summary>
        public static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            var (index, build) = builders[sceneName];
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToList()) UnloadNow(s);
            var scene = new SceneData { name = sceneName, buildIndex = index, isLoaded = true };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            var outer = EngineHost.building;
            EngineHost.building = scene;
            EngineHost.BeginDeferred(true);
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EngineHost.building = outer; EngineHost.EndDeferred(); }
            Time.LevelLoaded();
            EngineHost.Raise(sceneLoaded, new Scene(scene), mode);
        }

        static void UnloadNow(SceneData scene)
        {
            if (!loaded.Contains(scene)) return;
            for (int pass = 0; pass < 2; pass++) // the second pass takes what an OnDestroy unparented
                foreach (var go in new Scene(scene).GetRootGameObjects()) EngineHost.DestroyNow(go);
            loaded.Remove(scene);
            scene.isLoaded = false;
            if (active == scene) active = loaded.FirstOrDefault();
            EngineHost.Raise(sceneUnloaded, new Scene(scene));
        }

        internal static void Reset() { loaded.Clear(); operations.Clear(); active = null; }
    }
}
