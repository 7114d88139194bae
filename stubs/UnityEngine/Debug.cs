// Stand-in for UnityEngine.Debug (Unity engine, not rebuilt): logs go to the console and to
// Application.logMessageReceived; asserts log when they fail; drawing is a no-op.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;

        private static void Write(LogType type, string prefix, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, "", message, null); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message, null); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message, null); }

        public static void LogException(System.Exception exception)
        {
            Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
            System.Console.WriteLine(exception.StackTrace);
        }
    }
}
