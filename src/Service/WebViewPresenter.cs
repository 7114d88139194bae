/*
 * Opens a dashboard web view dialog for a URL and registers two custom schemes on its script
 * bridge: "dxm" rebuilds the path with its parameters and opens it with the system URL handler,
 * while "copyto" rebuilds it the same way but puts it on the clipboard. Both pass the rebuilt path
 * through _ParseURL. The most recently opened dialog is kept so ForceCloseCurrentWebview can
 * dismiss it, and OnViewDismiss unsubscribes itself once the dialog closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Mana.Framework.GameComponent;

namespace Mana.Service
{
	public class WebViewPresenter : GameSceneSingleton<WebViewPresenter>
	{
		private DashboardDialog openWebview;

		public WebViewPresenter()
		{
		}

		private string _ParseURL(string urlbase)
		{
			string unescape = WWW.UnEscapeURL(urlbase);
			string curl = unescape.Substring(1);
			
			string result = curl;

			int index = curl.IndexOf(":/");
			if (0 < index && index < curl.Length -2)
			{
				if (!curl[index+2].Equals('/'))
				{
					result = curl.Insert(index +1, "/");
				}
			}
			
			return result;
		}

		protected override void OnCreated ()
		{
			base.OnCreated ();
		}
		
		protected override void OnDisposed ()
		{
			base.OnDisposed ();
		}

		private void OnViewDismiss(global::DeNA.WebViewPlus.Ui.WebViewDialog view)
		{
			view.OnDismiss -= OnViewDismiss;
		}

		public void OpenURL(string url)
		{
			Application.OpenURL(url);
		}

		public void OpenWebView(String url, Action<DashboardDialog> createCallback = null)
		{
			this.openWebview = new DashboardDialog("DashboardDialog");
			if( null != openWebview )
			{
				openWebview.OnDismiss += OnViewDismiss;
			}

			if( null != createCallback )
			{
				// The callback sees the dialog before the schemes are added and before the URL
				// loads.
				createCallback(this.openWebview);
			}

			openWebview.GetJSBridge().AddScheme("dxm", (path, param) => { 
				int i = 0;
				// The first pair is joined with "?" and every later one with "&"; keys and values
				// are appended without escaping.
				foreach(KeyValuePair<string,string> args in param)
				{
					if(0 == i)
					{
						path = path + "?" + args.Key + "=" + args.Value;
					}
					else
					{
						path = path + "&" + args.Key + "=" + args.Value;
					}
					++i;

				}
				
				string outPath = _ParseURL(path);

				OpenURL(outPath);
			});

			openWebview.GetJSBridge().AddScheme("copyto", (path, param) => { 
				
				int i = 0;
				foreach(KeyValuePair<string,string> args in param)
				{
					if(0 == i)
					{
						path = path + "?" + args.Key + "=" + args.Value;
					}
					else
					{
						path = path + "&" + args.Key + "=" + args.Value;
					}
					++i;
					
				}
				
				string outPath = _ParseURL(path);

				ClipboardUtility.Clipboard.Value = outPath;
			});
			
			//URL指定でWebviewを表示させる
			openWebview.LoadUrl(url,true,true);
		}

		public void ForceCloseCurrentWebview()
		{
			if( null != openWebview )
			{
				openWebview.Dismiss();
			}
		}
	}
}
