// Stand-in for UnityEngine.Application (Unity engine, not rebuilt): paths under a folder the host sets
// (UNITY_PERSISTENT_DATA_PATH, else a temp folder), platform and language, the genuine check (available, and this
// build is not genuine), Quit recorded and logged, OpenURL logged, log callbacks.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_persistentDataPath;
        private static bool s_inLogCallback;

        public static event LogCallback logMessageReceived;

        /// <summary>True once the game called Quit; the EngineLoop stops running frames.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The URLs the game asked to open, oldest first.</summary>
        public static readonly System.Collections.Generic.List<string> OpenedUrls = new System.Collections.Generic.List<string>();

        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Settable here, with the Linux player as default; Unity's platform is read-only and
        /// reports where the game runs.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A default the host may replace; Unity reads the version from the player settings and
        /// does not allow setting it.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; }

        // The genuine check is available and this build is not the genuine one.
        public static bool genuineCheckAvailable { get { return true; } }
        public static bool genuine { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    string path = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "mana-unity", "persistent");
                    }
                    s_persistentDataPath = path;
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set
            {
                // Unity's persistentDataPath is read-only; here a new folder can be set, and
                // PlayerPrefs.Unload is called with it.
                s_persistentDataPath = value;
                PlayerPrefs.Unload();
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(persistentDataPath, "..", "cache");
                Directory.CreateDirectory(path);
                return Path.GetFullPath(path);
            }
        }

        public static string dataPath
        {
            get { return Path.GetFullPath(Path.Combine(persistentDataPath, "..", "data")); }
        }

        public static void Quit()
        {
            if (!QuitRequested)
            {
                QuitRequested = true;
                Debug.Log("Application.Quit: the game asked to quit.");
                EngineLoop.Broadcast("OnApplicationQuit", null);
                PlayerPrefs.Save();
            }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null || s_inLogCallback)
            {
                return;
            }
            s_inLogCallback = true;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Exception in a log callback: " + e);
            }
            finally
            {
                s_inLogCallback = false;
            }
        }

        internal static void ResetState()
        {
            QuitRequested = false;
            OpenedUrls.Clear();
            logMessageReceived = null;
            loadedLevelName = "";
            loadedLevel = 0;
        }
    }
}
