// Stand-in for UnityEngine.WWW (Unity engine, not rebuilt): URLs under a base that a stand-in web service in stubs serves are answered in this process, on the next frame, with no network.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        private static readonly Dictionary<string, System.Func<System.Uri, KeyValuePair<int, string>>> s_inProcessServers =
            new Dictionary<string, System.Func<System.Uri, KeyValuePair<int, string>>>();

        /// <summary>
        /// Serves the URLs under baseUrl in this process: the server gets the request's URL and answers (status, body).
        /// The same base again replaces its server.
        /// </summary>
        internal static void ServeInProcess(string baseUrl, System.Func<System.Uri, KeyValuePair<int, string>> server)
        {
            s_inProcessServers[baseUrl.TrimEnd('/') + "/"] = server;
        }

        /// <summary>Null when no server in this process has the URL; otherwise the request, done on the next frame.</summary>
        private Task _AnswerInProcess(string requestUrl)
        {
            foreach (KeyValuePair<string, System.Func<System.Uri, KeyValuePair<int, string>>> entry in s_inProcessServers)
            {
                if (!requestUrl.StartsWith(entry.Key, System.StringComparison.Ordinal))
                {
                    continue;
                }
                KeyValuePair<int, string> answer = entry.Value(new System.Uri(requestUrl));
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
