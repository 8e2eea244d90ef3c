// Stand-in for UnityEngine.SceneManagement: scenes are built by builders the host registers (SceneManager.Register, the
// stand-in's own); LoadScene / LoadSceneAsync (single or additive) destroy the old scenes' objects and run the builder,
// with sceneLoaded / sceneUnloaded / activeSceneChanged raised as Unity does.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A Scene is only a handle into SceneManager's table, so a copy goes invalid once its scene is
    /// unloaded and removed. Loads wait as PendingLoad entries until RunPendingLoads, which
    /// Runner.Frame calls early in each frame, runs them. Async loads join that queue only from
    /// their operation's second Tick, and only once activation is allowed. Unloads happen on the
    /// unload operation's Tick, not when UnloadSceneAsync is called.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal int handle
        {
            get { return m_Handle; }
        }

        private SceneManager.SceneData Data
        {
            get { return SceneManager.Get(m_Handle); }
        }

        public string name
        {
            get
            {
                SceneManager.SceneData d = Data;
                return d != null ? d.Name : null;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneManager.SceneData d = Data;
                return d != null ? d.BuildIndex : -1;
            }
        }

        public bool isLoaded
        {
            get
            {
                SceneManager.SceneData d = Data;
                return d != null && d.IsLoaded;
            }
        }

        public bool IsValid()
        {
            return Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            if (!isLoaded)
            {
                throw new ArgumentException("The scene is not loaded.");
            }
            return World.Roots(m_Handle).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool IsLoaded;
        }

        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private sealed class SceneLoadOperation : AsyncOperation
        {
            public PendingLoad Load;
            public int Frames;

            internal override void Tick()
            {
                Frames++;
                if (Frames < 2)
                {
                    SetProgress(0.5f);
                    return;
                }
                if (!allowSceneActivation)
                {
                    SetProgress(0.9f);
                    return;
                }
                if (!s_Pending.Contains(Load))
                {
                    s_Pending.Add(Load);
                }
            }
        }

        private sealed class SceneUnloadOperation : AsyncOperation
        {
            public int Handle;

            internal override void Tick()
            {
                Unload(Handle);
                SetDone();
            }
        }

        private static readonly List<string> s_BuildScenes = new List<string>();
        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static int s_NextHandle = 1;
        private static int s_Active;
        private static bool s_Loading;

        /// <summary>
        /// This stub declares no sceneUnloaded event, so unloads here notify nobody; Unity's
        /// SceneManager has a public sceneUnloaded event that it raises for each unloaded scene.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager()
        {
            ResetScenes();
        }

        internal static int ActiveHandle
        {
            get { return s_Active; }
        }

        internal static SceneData Get(int handle)
        {
            SceneData d;
            return s_Scenes.TryGetValue(handle, out d) ? d : null;
        }

        // The stand-in's own: names a scene of the build and the code that builds its objects (what the scene file holds).
        // Scenes take build indices in the order they are registered.
        public static void Register(string sceneName, Action build)
        {
            if (!s_BuildScenes.Contains(sceneName))
            {
                s_BuildScenes.Add(sceneName);
            }
            s_Builders[sceneName] = build;
        }

        internal static void ResetScenes()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Loading = false;
            SceneData dd = new SceneData();
            dd.Handle = World.DontDestroyScene;
            dd.Name = "DontDestroyOnLoad";
            dd.BuildIndex = -1;
            dd.IsLoaded = true;
            s_Scenes[dd.Handle] = dd;
            SceneData first = NewScene("", -1);
            s_Active = first.Handle;
        }

        private static SceneData NewScene(string name, int buildIndex)
        {
            SceneData d = new SceneData();
            d.Handle = s_NextHandle++;
            d.Name = name;
            d.BuildIndex = buildIndex;
            d.IsLoaded = true;
            s_Scenes[d.Handle] = d;
            return d;
        }

        /// <summary>
        /// Private here, unlike Unity's public SceneManager.sceneCount, so scripts cannot read it;
        /// it counts loaded scenes other than the DontDestroyOnLoad one.
        /// </summary>
        private static int sceneCount
        {
            get
            {
                int n = 0;
                foreach (SceneData d in s_Scenes.Values)
                {
                    if (d.Handle != World.DontDestroyScene && d.IsLoaded)
                    {
                        n++;
                    }
                }
                return n;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        /// <summary>
        /// Private here, unlike Unity's public SceneManager.SetActiveScene, so only loads and
        /// unloads change the active scene.
        /// </summary>
        private static bool SetActiveScene(Scene scene)
        {
            SceneData d = Get(scene.handle);
            if (d == null || !d.IsLoaded || d.Handle == World.DontDestroyScene)
            {
                return false;
            }
            if (d.Handle != s_Active)
            {
                Scene old = new Scene(s_Active);
                s_Active = d.Handle;
                Action<Scene, Scene> h = activeSceneChanged;
                if (h != null)
                {
                    h(old, scene);
                }
            }
            return true;
        }

        /// <summary>
        /// Private here, unlike Unity's public SceneManager.GetSceneByName, so scripts cannot look
        /// scenes up by name.
        /// </summary>
        private static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Scenes.Values)
            {
                if (d.IsLoaded && d.Handle != World.DontDestroyScene && d.Name == name)
                {
                    return new Scene(d.Handle);
                }
            }
            return new Scene(0);
        }

        private static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_BuildScenes.Count)
            {
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return s_BuildScenes[sceneBuildIndex];
        }

        private static bool Known(string sceneName)
        {
            if (sceneName != null && s_Builders.ContainsKey(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = NameOf(sceneBuildIndex);
            if (name != null)
            {
                LoadScene(name, mode);
            }
        }

        // Outside a frame (host start-up, tests) the scene loads at once; inside a frame it loads at the start of the
        // next frame, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName))
            {
                return;
            }
            PendingLoad load = new PendingLoad();
            load.Name = sceneName;
            load.Mode = mode;
            s_Pending.Add(load);
            if (!World.InFrame && !s_Loading)
            {
                RunPendingLoads();
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = NameOf(sceneBuildIndex);
            return name != null ? LoadSceneAsync(name, mode) : null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName))
            {
                return null;
            }
            PendingLoad load = new PendingLoad();
            load.Name = sceneName;
            load.Mode = mode;
            SceneLoadOperation op = new SceneLoadOperation();
            op.Load = load;
            load.Operation = op;
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = Get(scene.handle);
            if (d == null || !d.IsLoaded || d.Handle == World.DontDestroyScene || sceneCount <= 1)
            {
                Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported.");
                return null;
            }
            SceneUnloadOperation op = new SceneUnloadOperation();
            op.Handle = d.Handle;
            return op;
        }

        internal static void RunPendingLoads()
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            int guard = 0;
            while (s_Pending.Count > 0 && guard++ < 100)
            {
                PendingLoad[] loads = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (PendingLoad l in loads)
                {
                    s_Loading = true;
                    try
                    {
                        DoLoad(l);
                    }
                    finally
                    {
                        s_Loading = false;
                    }
                }
            }
        }

        private static void Unload(int handle)
        {
            SceneData d = Get(handle);
            if (d == null || !d.IsLoaded)
            {
                return;
            }
            foreach (GameObject root in World.Roots(handle))
            {
                World.DestroyNow(root);
            }
            d.IsLoaded = false;
            s_Scenes.Remove(handle);
            if (handle == s_Active)
            {
                foreach (SceneData other in s_Scenes.Values)
                {
                    if (other.IsLoaded && other.Handle != World.DontDestroyScene)
                    {
                        SetActiveScene(new Scene(other.Handle));
                        break;
                    }
                }
            }
        }

        private static void DoLoad(PendingLoad load)
        {
            Action build;
            if (!s_Builders.TryGetValue(load.Name, out build))
            {
                return;
            }
            int buildIndex = s_BuildScenes.IndexOf(load.Name);
            if (load.Mode == LoadSceneMode.Single)
            {
                List<int> old = new List<int>();
                foreach (SceneData d in s_Scenes.Values)
                {
                    if (d.Handle != World.DontDestroyScene)
                    {
                        old.Add(d.Handle);
                    }
                }
                SceneData fresh = NewScene(load.Name, buildIndex);
                Scene previous = new Scene(s_Active);
                s_Active = fresh.Handle;
                foreach (int h in old)
                {
                    Unload(h);
                }
                Time.s_LevelLoadTime = Time.s_Time;
                Build(fresh, build);
                Action<Scene, Scene> changed = activeSceneChanged;
                if (changed != null)
                {
                    changed(previous, new Scene(fresh.Handle));
                }
                Loaded(fresh, load);
            }
            else
            {
                SceneData fresh = NewScene(load.Name, buildIndex);
                int active = s_Active;
                s_Active = fresh.Handle;
                Build(fresh, build);
                s_Active = active;
                Loaded(fresh, load);
            }
        }

        private static void Build(SceneData scene, Action build)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(World.GameObjects);
            Lifecycle.Suspend();
            try
            {
                try
                {
                    build();
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                }
                List<GameObject> made = new List<GameObject>();
                foreach (GameObject go in World.GameObjects.ToArray())
                {
                    if (!before.Contains(go) && !go.m_Destroyed && go.transform.parent == null)
                    {
                        made.Add(go);
                    }
                }
                foreach (GameObject root in made)
                {
                    Blanks.Fill(root);
                }
            }
            finally
            {
                Lifecycle.Resume();
            }
        }

        private static void Loaded(SceneData scene, PendingLoad load)
        {
            Action<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null)
            {
                try
                {
                    h(new Scene(scene.Handle), load.Mode);
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                }
            }
            if (load.Operation != null)
            {
                load.Operation.SetDone();
            }
        }
    }
}
