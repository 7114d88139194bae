using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The deck code web API on this machine, for the test: set_deck keeps the deck it is given and answers a new
    /// code; get_deck answers the deck kept under a code, or 404 for a code it never gave.
    /// </summary>
    internal sealed class DeckCodeServer : System.IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _decks = new Dictionary<string, string>();
        private readonly Thread _thread;

        public DeckCodeServer()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            _thread = new Thread(_Serve) { IsBackground = true };
            _thread.Start();
        }

        public string Url { get; private set; }

        public string LastApiKey { get; private set; }

        private void _Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (System.ObjectDisposedException)
                {
                    return;
                }
                var query = context.Request.QueryString;
                LastApiKey = query["apikey"];
                string body = null;
                lock (_decks)
                {
                    if (context.Request.Url.AbsolutePath == "/set_deck")
                    {
                        string code = "D" + (_decks.Count + 1);
                        var cardIds = new List<string>();
                        foreach (var id in query["card_ids"].Split(','))
                        {
                            cardIds.Add("\"" + id + "\"");
                        }
                        _decks[code] = "{\"alliance_id\":" + query["alliance_id"] + ",\"guardian_id\":\"" + query["guardian_id"] + "\",\"card_ids\":[" + string.Join(",", cardIds) + "]}";
                        body = "{\"response\":{\"code\":\"" + code + "\"}}";
                    }
                    else if (context.Request.Url.AbsolutePath == "/get_deck" && query["code"] != null && _decks.ContainsKey(query["code"]))
                    {
                        body = "{\"response\":{\"deck\":" + _decks[query["code"]] + "}}";
                    }
                }
                context.Response.StatusCode = body == null ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{\"error\":\"no such deck\"}");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }
}
