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
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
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
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
        public static string version { get; set; } = "1.0.0";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string productName { get; set; } = "Mana";
        public static string companyName { get; set; } = "";
        public static string identifier { get; set; } = "com.example.mana";
        public static string bundleIdentifier { get { return identifier; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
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

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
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
