// Stand-in for UnityEngine.WWW (Unity engine, not rebuilt): with no network, a URL (file:// or http(s)://host/path) is read
// from a local folder (LocalFolder/host/path), or answers 404 when the folder has no such file; only a server on this
// machine (localhost, 127.0.0.1) is asked over HTTP.
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW
    {
        /// <summary>
        /// Where the web's files are (UNITY_WWW_PATH, else "WWW" under the persistent data path).
        /// </summary>
        public static string LocalFolder { get; set; } =
            System.Environment.GetEnvironmentVariable("UNITY_WWW_PATH") ?? Path.Combine(Application.persistentDataPath, "WWW");

        /// <summary>Null for a server on this machine; otherwise the answer from the local folder, on the next frame.</summary>
        private Task _AnswerFromFolder(string requestUrl)
        {
            System.Uri uri;
            if (!System.Uri.TryCreate(requestUrl, System.UriKind.Absolute, out uri) || uri.IsLoopback)
            {
                return null;
            }
            string path = uri.IsFile
                ? uri.LocalPath
                : Path.Combine(LocalFolder, uri.Host, System.Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
            System.Action deliver = null;
            deliver = () =>
            {
                EngineLoop.BeforeUpdate -= deliver;
                if (File.Exists(path))
                {
                    statusCode = 200;
                    _bytes = File.ReadAllBytes(path);
                }
                else
                {
                    statusCode = 404;
                    error = "404 Not Found";
                }
                done.SetResult(true);
            };
            EngineLoop.BeforeUpdate += deliver;
            return done.Task;
        }
    }
}
