// Stand-in for the Facebook SDK for Unity (Facebook.Unity): it initializes, and a login answers cancelled (not signed in).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
    }

    public class LoginResult : ILoginResult
    {
        public bool Cancelled { get; set; }
        public string Error { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        /// <summary>
        /// The callback runs at once with a cancelled result; the SDK shows a login dialog and
        /// answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            callback(new LoginResult { Cancelled = true, RawResult = "{\"cancelled\":true}" });
        }

        public static void LogOut()
        {
        }
    }
}
