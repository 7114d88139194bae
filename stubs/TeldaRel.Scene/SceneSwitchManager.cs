// Stand-in for the TeldaRel scene switcher (in-house, not in the first commit): keeps the parameter for the next scene and loads it through the engine's SceneManager, then reports the switch complete.
using UnityEngine.SceneManagement;

namespace TeldaRel.Scene
{
    public static class SceneSwitchManager
    {
        private static object s_parameter;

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
            s_parameter = parameter;
            CurrentSceneName = sceneName;
            SceneManager.LoadScene(sceneName);
            if (OnSceneSwitchComplete != null)
            {
                OnSceneSwitchComplete();
            }
            return true;
        }
    }
}
