// Stand-in for UnityEngine.WWW (Unity engine, not rebuilt): the calls of a web API that a stand-in web service in stubs serves are answered in this process, on the next frame, with no network, at whatever address the game's data gives the API.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        private static readonly Dictionary<string, System.Func<System.Uri, KeyValuePair<int, string>>> s_inProcessServers =
            new Dictionary<string, System.Func<System.Uri, KeyValuePair<int, string>>>();

        /// <summary>
        /// Serves in this process the URLs whose path ends with one of these calls ("/set_deck"): the server gets the
        /// request's URL and answers (status, body). The same call again replaces its server.
        /// </summary>
        internal static void ServeInProcess(System.Func<System.Uri, KeyValuePair<int, string>> server, params string[] calls)
        {
            foreach (string call in calls)
            {
                s_inProcessServers[call] = server;
            }
        }

        /// <summary>Null when no server in this process has the URL; otherwise the request, done on the next frame.</summary>
        private Task _AnswerInProcess(string requestUrl)
        {
            System.Uri uri;
            if (!System.Uri.TryCreate(requestUrl, System.UriKind.Absolute, out uri) || uri.IsFile)
            {
                return null;
            }
            foreach (KeyValuePair<string, System.Func<System.Uri, KeyValuePair<int, string>>> entry in s_inProcessServers)
            {
                if (!uri.AbsolutePath.TrimEnd('/').EndsWith(entry.Key, System.StringComparison.Ordinal))
                {
                    continue;
                }
                KeyValuePair<int, string> answer = entry.Value(uri);
                TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
                System.Action deliver = null;
                deliver = () =>
                {
                    EngineLoop.BeforeUpdate -= deliver;
                    statusCode = answer.Key;
                    _bytes = System.Text.Encoding.UTF8.GetBytes(answer.Value ?? string.Empty);
                    if (statusCode < 200 || statusCode >= 300)
                    {
                        error = statusCode.ToString();
                    }
                    done.SetResult(true);
                };
                EngineLoop.BeforeUpdate += deliver;
                return done.Task;
            }
            return null;
        }
    }
}
