/*
 * Modal window for blacklisted accounts, loaded by ExceptionDialogManager for the AccountBan
 * dialog type. Show fills a localized title and body, clears the back-key stack and opens without
 * back-key handling. Its inquiry button opens the support site's inquiry page. Its terms button
 * opens the support site's agreement page for Japanese, or a fixed English URL otherwise.
 * Initialize is guarded by a flag and also called from Show, so the buttons are wired once per
 * instance.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using static Mana.Model.Config;
using Mana.Service;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.Framework.Exception
{
    /// <summary>
    /// アカウント利用停止用モーダルウィンドウ
    /// プレファブに適用される
    /// </summary>
    public class AccountBanModalWindow : ExceptionModalView
    {
        /// <summary>
        /// お問い合わせボタン
        /// </summary>
        [SerializeField]
        UIGameButton _inquiryButton;

        /// <summary>
        /// 利用規約ボタン
        /// </summary>
        [SerializeField]
        UIGameButton _termsOfUseButton;

        bool _isInitialized = false;

        /// <summary>
        /// Created with the component and initialized in Initialize before any button can open it.
        /// </summary>
        SakashoWebView _webView = new SakashoWebView();

        public override void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            base.Initialize();

            _webView.Initialize();

            _inquiryButton.OnClickAsObservable().Subscribe(_ =>
            {
                _OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Inquiry);
            });

            // Language is checked only at the first Initialize, so the chosen terms target stays
            // fixed for this window instance.
            if (GameSingleton<LocalizationManager>.Instance.IsJapanese())
            {
                _termsOfUseButton.OnClickAsObservable().Subscribe(_ =>
                {
                    _OpenWebView(SakashoGetSupportSiteUrlProcess.Target.Agreement);
                });
            }
            else
            {
                // 海外
                var url = URL.EULA_PP_EN;
                _termsOfUseButton.OnClickAsObservable().Subscribe(_ =>
                {
                    GameSceneSingleton<WebViewPresenter>.Instance.OpenURL(url);
                });
            }

            _isInitialized = true;
        }

        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            Initialize();

            _titleText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_MODAL_ACCOUNT_BAN_TITLE");
            _bodyText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_MODAL_ACCOUNT_BAN_TEXT");

            GameSingleton<BackKeyManager>.Instance.ClearBackKeyStack();

            // バックキーが効かないダイアログなので、フォルスをわたしとく
            base.Show(false);
        }

        public virtual void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// ボタンが素早く2回押された場合、WebViewが2枚出る可能性があるので
        /// Throttleを挟んで開く
        /// </summary>
        /// <param name="target"></param>
        private void _OpenWebView(SakashoGetSupportSiteUrlProcess.Target target)
        {
            // Each call builds its own one-item stream and throttles it with a half-second
            // ThrottleFirst. It then opens the web view for target, with an empty string as the
            // second argument. AddTo ties the subscription to this component so it is disposed
            // with it.
            var throttleTime = TimeSpan.FromSeconds(0.5);

            Observable.ReturnUnit()
                .ThrottleFirst(throttleTime)
                .SelectMany(_ => _webView.Open(target, string.Empty))
                .Subscribe()
                .AddTo(this);
        }
    }
}
