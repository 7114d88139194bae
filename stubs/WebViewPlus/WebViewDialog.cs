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

    /// <summary>Whether the page may raise the software keyboard (for pages with input fields).</summary>
    public bool IsKeyboardEnabled { get; private set; }

    public void SetEnableKeyboard(bool enable)
    {
        IsKeyboardEnabled = enable;
    }
}
