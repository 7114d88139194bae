// TeldaRel scene switcher: keeps the parameter for the next scene and loads it through the engine's SceneManager, then reports the switch complete.
using UnityEngine.SceneManagement;

namespace TeldaRel.Scene
{
    public static class SceneSwitchManager
    {
        private static object s_parameter;

        /// <summary>The frame at whose end the scene switched to loads, until it has loaded; -1 when none is loading.</summary>
        private static int s_loadingFrame = -1;

        public static System.Action OnSceneSwitchComplete;

        /// <summary>The scene switched to last, or null.</summary>
        public static string CurrentSceneName { get; private set; }

        /// <summary>The parameter given to the switch, once; null after that.</summary>
        public static object GetParameterAndDelete()
        {
            object parameter = s_parameter;
            s_parameter = null;
            return parameter;
        }

        public static bool SwitchToScene(string sceneName, string transitionPrefabName, object parameter)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                return false;
            }
            // A switch is in progress until its scene has loaded (at the end of the frame it was asked in): another is refused.
            if (s_loadingFrame == UnityEngine.Time.frameCount)
            {
                return false;
            }
            s_loadingFrame = UnityEngine.Time.frameCount;
            SceneManager.sceneLoaded += _OnLoaded;
            s_parameter = parameter;
            CurrentSceneName = sceneName;
            SceneManager.LoadScene(sceneName);
            if (OnSceneSwitchComplete != null)
            {
                OnSceneSwitchComplete();
            }
            return true;
        }

        private static void _OnLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= _OnLoaded;
            s_loadingFrame = -1;
        }
    }
}
