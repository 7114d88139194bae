// Stand-in for UnityEngine.WWW (Unity engine, not rebuilt): a GET that fills text, bytes and error when done; over HTTP only for a server on this machine.
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : System.IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly Task _request;
        private byte[] _bytes = new byte[0];

        /// <summary>
        /// Starts the request at once, as Unity's WWW does.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            _request = _AnswerInProcess(url) ?? _AnswerFromFolder(url) ?? _Fetch(url);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return _request.IsCompleted; }
        }

        /// <summary>
        /// Null when the request went well; the status line or the failure's message otherwise.
        /// </summary>
        public string error { get; private set; }

        public int statusCode { get; private set; }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(_bytes); }
        }

        public static string UnEscapeURL(string s)
        {
            return System.Uri.UnescapeDataString(s);
        }

        public void Dispose()
        {
        }

        private async Task _Fetch(string requestUrl)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.GetAsync(requestUrl).ConfigureAwait(false))
                {
                    statusCode = (int)response.StatusCode;
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        error = statusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (System.Exception e)
            {
                error = e.Message;
            }
        }
    }
}
