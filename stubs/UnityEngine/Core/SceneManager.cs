// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes registered by the host or a test; loading on the player loop).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public partial struct Scene : IEquatable<Scene>
    {
        internal readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        internal SceneManager.SceneData Data => SceneManager.DataOf(m_Handle);
        public int handle => m_Handle;
        public string name => Data?.name;
        /// <summary>
        /// The path always joins a fixed Assets/Scenes/ folder and the scene name, even for a scene
        /// from CreateScene. Unity gives the scene's real asset path, and an empty path for a scene
        /// created at runtime.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data?.loaded ?? false;
        public bool isDirty => false;
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return Registry.AllGameObjects().Where(g => Object.IsAlive(g) && !g.m_IsAsset && g.transform.parent == null && g.m_Scene.m_Handle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    public static partial class SceneManager
    {
        internal class SceneData { public int handle; public string name; public int buildIndex; public bool loaded; }

        static readonly List<(string name, Action build)> s_Registered = new List<(string, Action)>();
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<Action> s_Pending = new List<Action>();
        static int s_NextHandle;
        static Scene s_Active, s_DontDestroy, s_Building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { ResetScenes(); }

        internal static SceneData DataOf(int handle) => s_Scenes.TryGetValue(handle, out SceneData d) ? d : null;
        internal static Scene DontDestroyScene => s_DontDestroy;
        /// <summary>The scene new GameObjects join: the one being built, else the active one.</summary>
        internal static Scene SceneForNewObjects => s_Building.m_Handle != 0 ? s_Building : s_Active;

        static Scene NewScene(string name, int buildIndex)
        {
            SceneData d = new SceneData { handle = ++s_NextHandle, name = name, buildIndex = buildIndex, loaded = true };
            s_Scenes[d.handle] = d;
            return new Scene(d.handle);
        }

        internal static void ResetScenes()
        {
            s_Scenes.Clear(); s_Pending.Clear();
            s_Building = default;
            // The stub starts with an empty, unnamed scene active and loads no registered scene on
            // its own. Unity opens the first scene of the build settings at startup.
            s_Active = NewScene("", -1);
            s_DontDestroy = NewScene("DontDestroyOnLoad", -1);
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        /// <summary>Stand-in only: a scene of the build; <paramref name="build"/> creates its root objects. Registering a name again replaces it.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = s_Registered.FindIndex(s => s.name == name);
            if (i >= 0) s_Registered[i] = (name, build);
            else s_Registered.Add((name, build));
        }
        public static void ClearRegisteredScenes() { s_Registered.Clear(); }
        internal static bool IsRegistered(string name) => s_Registered.Any(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name ?? ""));

        public static int sceneCount => s_Scenes.Values.Count(d => d.loaded && d.handle != s_DontDestroy.m_Handle);
        public static int sceneCountInBuildSettings => s_Registered.Count;
        public static Scene GetActiveScene() => s_Active;
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = s_Active;
            s_Active = scene;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_Scenes.Values.Where(d => d.loaded && d.handle != s_DontDestroy.m_Handle).ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(s_Scenes.Values.LastOrDefault(d => d.loaded && d.name == name)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Scenes.Values.LastOrDefault(d => d.loaded && d.buildIndex == buildIndex)?.handle ?? 0);

        static int IndexOf(string name)
        {
            string n = System.IO.Path.GetFileNameWithoutExtension(name ?? "");
            return s_Registered.FindIndex(s => s.name == name || s.name == n);
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Begin(sceneBuildIndex, mode, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Begin(IndexOf(sceneName), mode, sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Begin(IndexOf(sceneName), mode, sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Begin(sceneBuildIndex, mode, null);

        /// <summary>Queues the load: it happens at the start of the next frame (once allowSceneActivation is true), as in Unity.</summary>
        static AsyncOperation Begin(int index, LoadSceneMode mode, string askedName)
        {
            if (index < 0 || index >= s_Registered.Count)
            {
                Debug.LogError("Scene '" + (askedName ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            // Progress is 0.9 from the moment the load is queued and never rises step by step.
            // Unity's progress climbs from 0 toward 0.9 while the scene loads.
            AsyncOperation op = new AsyncOperation { m_Progress = 0.9f };
            Action step = null;
            step = () =>
            {
                if (!op.allowSceneActivation) { s_Pending.Add(step); return; }
                DoLoad(index, mode);
                op.SetDone();
            };
            s_Pending.Add(step);
            return op;
        }

        /// <summary>Runs the queued loads (called by EngineLoop at the start of each frame).</summary>
        internal static void ProcessPending()
        {
            Action[] steps = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action s in steps) s();
        }

        static void DoLoad(int index, LoadSceneMode mode)
        {
            (string name, Action build) = s_Registered[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in s_Scenes.Values.Where(d => d.loaded && d.handle != s_DontDestroy.m_Handle).ToList())
                    Unload(new Scene(d.handle));
            }
            Scene scene = NewScene(name, index);
            Scene old = s_Active;
            if (mode == LoadSceneMode.Single) { s_Active = scene; Time.LevelLoaded(); }
            s_Building = scene;
            try { build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = default; }
            if (mode == LoadSceneMode.Single && old != scene) Safe(() => activeSceneChanged?.Invoke(old, scene));
            Safe(() => sceneLoaded?.Invoke(scene, mode));
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject go in scene.GetRootGameObjects()) go.DestroyNow();
            scene.Data.loaded = false;
            Safe(() => sceneUnloaded?.Invoke(scene));
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(() =>
            {
                if (scene.isLoaded) Unload(scene);
                if (s_Active == scene)
                {
                    // When the unloaded scene was the only one loaded, a new empty, unnamed scene
                    // becomes active here. Unity refuses to unload the last loaded scene.
                    SceneData next = s_Scenes.Values.FirstOrDefault(d => d.loaded && d.handle != s_DontDestroy.m_Handle);
                    s_Active = next != null ? new Scene(next.handle) : NewScene("", -1);
                }
                op.SetDone();
            });
            return op;
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { Scene s = GetSceneByName(sceneName); if (!s.isLoaded) return false; Unload(s); return true; }
        [Obsolete] public static bool UnloadScene(int sceneBuildIndex) { Scene s = GetSceneByBuildIndex(sceneBuildIndex); if (!s.isLoaded) return false; Unload(s); return true; }

        /// <summary>
        /// Nothing checks for a loaded scene that already has this name. Unity rejects a duplicate
        /// name with an exception.
        /// </summary>
        public static Scene CreateScene(string sceneName) => NewScene(sceneName, -1);
        /// <summary>
        /// A GameObject that has a parent is skipped without any message. Unity reports an error,
        /// since only root objects can move between scenes.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go.transform.parent == null) go.MoveToScene(scene); }
    }
}
