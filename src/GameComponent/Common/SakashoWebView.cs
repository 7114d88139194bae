using System;
using UniRx;

using Mana.Service;

using TeldaRel.Transaction;
using TeldaRel.Exception;


using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.Framework.Exception;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using DeNA.WebViewPlus.Ui;

namespace Mana.GameComponent.Common
{
  /// <summary>
  /// Opens support-site pages in a web view, with a touch guard and back-key handling.
  /// </summary>
  public class SakashoWebView
  {
    private readonly Subject<WebViewDialog> _onDismissEventSubject = new Subject<WebViewDialog>();
    private uint _backKeySeq;

    public IObservable<WebViewDialog> OnDismissEventObservable
    {
      get { return _onDismissEventSubject; }
    }

    public void Initialize()
    {
      if (!GameSceneSingleton<WebViewPresenter>.HasInstance)
      {
        GameSceneSingleton<WebViewPresenter>.CreateInstance();
      }
    }

    /// <summary>
    /// The "WebView" touch guard is cleared on error here, or on dismiss after a successful open.
    /// </summary>
    public IObservable<Unit> Open(SakashoGetSupportSiteUrlProcess.Target target, string keyName = "")
    {
      GameSingleton<TouchGuardManager>.Instance.Guard("WebView");
      // Fetches a tokenized URL behind a connecting overlay, with a retry dialog for game
      // exceptions.
      return Observable.ReturnUnit()
        .UsingConnectingOverlayWith(_ => new SakashoGetSupportSiteUrlProcess().StartProcess(target, keyName))
        .DoOnError(_ =>
        {
          GameSingleton<TouchGuardManager>.Instance.Clear("WebView");
        })
        .RethrowIfSakashoException()
        .ShowDialogIfGameException(ExceptionDialogType.Retry)
        .SelectMany(result =>
        {
          return _OpenInternal(result.UrlWithToken, target);
        });
    }

    /// <summary>
    /// Sets no touch guard and no overlay, yet the dismiss handler still clears the "WebView"
    /// guard.
    /// </summary>
    public IObservable<Unit> SimpleOpenWebView(SakashoGetSupportSiteUrlProcess.Target target, string keyName = "")
    {
      return Observable.Defer(() =>
      {
        return new SakashoGetSupportSiteUrlProcess().StartProcess(target, keyName)
          .RethrowIfSakashoException()
          .SelectMany(result =>
          {
            return _OpenInternal(result.UrlWithToken, target);
          });
      });
    }


    /// <summary>
    /// Emits as soon as the open is requested, not when the view closes; use
    /// OnDismissEventObservable for closing.
    /// </summary>
    private IObservable<Unit> _OpenInternal(string url, SakashoGetSupportSiteUrlProcess.Target target)
    {
      GameSceneSingleton<WebViewPresenter>.Instance.OpenWebView(url, view =>
      {
        // Only FAQ and Inquiry pages enable the keyboard.
        if( target == SakashoGetSupportSiteUrlProcess.Target.FAQ ||  target == SakashoGetSupportSiteUrlProcess.Target.Inquiry){
          view.SetEnableKeyboard(true);
        }
        // A single field holds the back-key id, so a second open before dismiss overwrites the
        // first id.
        _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(() =>
          {
            GameSceneSingleton<WebViewPresenter>.Instance.ForceCloseCurrentWebview();
          }, true);
        view.OnDismiss += _OnDismissWindow;
      });
      return Observable.Return(Unit.Default);
    }

    private void _OnDismissWindow(WebViewDialog vw)
    {
      GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
      if (_onDismissEventSubject != null)
      {
        _onDismissEventSubject.OnNext(vw);
      }
      GameSingleton<TouchGuardManager>.Instance.Clear("WebView");
      // Unsubscribes so that a reused view does not fire this handler twice.
      vw.OnDismiss -= _OnDismissWindow;
    }
  }
}
