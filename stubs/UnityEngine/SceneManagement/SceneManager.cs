// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): no scene files; loading a scene by name
// destroys the objects not kept with DontDestroyOnLoad and calls the host's SceneLoader, which builds the scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub; Unity also has Additive, which loads a scene beside
    /// those already open.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal string m_name;
        internal int m_buildIndex;

        public string name { get { return m_name ?? ""; } }
        public bool IsValid() { return m_name != null; }

        /// <summary>
        /// Scenes compare equal here when their names match, whereas Unity compares each scene's
        /// internal handle.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return name.GetHashCode(); }
    }

    public static class SceneManager
    {
        private static Scene s_active;
        private static readonly List<string> s_buildScenes = new List<string>();

        /// <summary>Set by the host: builds the named scene's objects (its root GameObject and SceneRoot).</summary>
        public static System.Action<string> SceneLoader { get; set; }

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;
        public static event System.Action<Scene> sceneUnloaded;
        public static event System.Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Like Unity, a load asked for during a frame happens at the end of that frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (EngineLoop.InFrame)
            {
                EngineLoop.AtEndOfFrame(() => Load(sceneName, mode));
            }
            else
            {
                Load(sceneName, mode);
            }
        }

        /// <summary>Makes the named scene the active one without building anything (for a host starting a scene itself).</summary>
        public static void SetActiveSceneName(string sceneName)
        {
            Scene old = s_active;
            s_active = new Scene { m_name = sceneName, m_buildIndex = IndexOf(sceneName) };
            Application.loadedLevelName = sceneName;
            Application.loadedLevel = s_active.m_buildIndex;
            Time.LevelLoaded();
            System.Action<Scene, Scene> changed = activeSceneChanged;
            if (changed != null)
            {
                changed(old, s_active);
            }
        }

        /// <summary>
        /// With no build list here, an index is handed out in the order scene names are first seen;
        /// in Unity it comes from the build settings.
        /// </summary>
        private static int IndexOf(string sceneName)
        {
            int index = s_buildScenes.IndexOf(sceneName);
            if (index < 0)
            {
                s_buildScenes.Add(sceneName);
                index = s_buildScenes.Count - 1;
            }
            return index;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadScene: " + sceneName);
            if (mode == LoadSceneMode.Single)
            {
                Scene old = s_active;
                foreach (GameObject go in EngineLoop.AllGameObjects())
                {
                    if (go && go.transform.parent == null && !go.m_dontDestroyOnLoad)
                    {
                        Object.DestroyImmediate(go);
                    }
                }
                if (old.IsValid() && sceneUnloaded != null)
                {
                    sceneUnloaded(old);
                }
                SetActiveSceneName(sceneName);
            }
            System.Action<string> loader = SceneLoader;
            if (loader != null)
            {
                loader(sceneName);
            }
            System.Action<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                loaded(new Scene { m_name = sceneName, m_buildIndex = IndexOf(sceneName) }, mode);
            }
        }

        internal static void Reset()
        {
            s_active = new Scene();
            SceneLoader = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
