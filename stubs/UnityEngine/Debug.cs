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

        public static bool developerConsoleVisible { get; set; }

        private static void Write(LogType type, string prefix, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }

        public static void Log(object message) { Write(LogType.Log, "", message, null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogAssertion(object message) { Write(LogType.Assert, "Assertion: ", message, null); }

        public static void LogException(System.Exception exception)
        {
            Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
            System.Console.WriteLine(exception.StackTrace);
        }

        public static void LogException(System.Exception exception, Object context) { LogException(exception); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogAssertion("Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                LogAssertion(message);
            }
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                LogAssertion(message);
            }
        }

        public static void AssertFormat(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                LogAssertion(string.Format(format, args));
            }
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void Break() { }
    }
}
