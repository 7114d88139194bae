// Stand-in for UnityEngine.Debug (Unity engine, not rebuilt): logs go to the console.
namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(System.Exception exception) { System.Console.WriteLine("Exception: " + exception); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }
}
