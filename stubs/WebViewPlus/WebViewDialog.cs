// Stand-in for the WebViewPlus web view SDK (DeNA.WebViewPlus, not rebuilt: no page is shown): a dialog holds the URL it loads and its JS bridge schemes until it is dismissed.
using System;
using System.Collections.Generic;

namespace DeNA.WebViewPlus.Ui
{
    /// <summary>Routes "scheme://path?key=value" calls from the page to the registered handlers.</summary>
    public class JSBridge
    {
        private readonly Dictionary<string, Action<string, Dictionary<string, string>>> _schemes = new Dictionary<string, Action<string, Dictionary<string, string>>>();

        public void AddScheme(string scheme, Action<string, Dictionary<string, string>> handler)
        {
            _schemes[scheme] = handler;
        }

        /// <summary>What the page does when it opens a bridge URL; false when no handler has the scheme.</summary>
        public bool Call(string url)
        {
            int sep = url.IndexOf("://", StringComparison.Ordinal);
            if (sep < 0)
            {
                return false;
            }
            Action<string, Dictionary<string, string>> handler;
            if (!_schemes.TryGetValue(url.Substring(0, sep), out handler))
            {
                return false;
            }
            string rest = url.Substring(sep + 2);
            Dictionary<string, string> param = new Dictionary<string, string>();
            int q = rest.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in rest.Substring(q + 1).Split('&'))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    param[kv[0]] = kv.Length > 1 ? kv[1] : string.Empty;
                }
                rest = rest.Substring(0, q);
            }
            handler(rest, param);
            return true;
        }
    }

    public class WebViewDialog
    {
        private readonly JSBridge _bridge = new JSBridge();

        public event Action<WebViewDialog> OnDismiss = delegate { };

        public string Name { get; private set; }
        public string Url { get; private set; }
        public bool IsShown { get; private set; }

        public WebViewDialog(string name)
        {
            Name = name;
        }

        public JSBridge GetJSBridge()
        {
            return _bridge;
        }

        public void LoadUrl(string url, bool showToolbar, bool showCloseButton)
        {
            Url = url;
            IsShown = true;
        }

        public void Dismiss()
        {
            if (!IsShown)
            {
                return;
            }
            IsShown = false;
            OnDismiss(this);
        }
    }
}

/// <summary>The game's full-screen web view dialog.</summary>
public class DashboardDialog : DeNA.WebViewPlus.Ui.WebViewDialog
{
    public DashboardDialog(string name) : base(name)
    {
    }
}
