/*
 * Maintenance dialog that shows only the current language's part of a tagged message and offers
 * information and inquiry buttons that open support pages in a web view. Show initializes once,
 * clears the back-key stack, opens the window, extracts the body, and starts two support-URL
 * lookups. Each button becomes visible only if its lookup succeeds.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Service;
using System;
using UniRx;
using UnityEngine;
using System.Text.RegularExpressions;
using TeldaRel.Transaction;
using UnityEngine.UI;

namespace Mana.Framework.Exception {
    public class MaintenanceModalWindow : ExceptionModalView {
        [SerializeField]
        private UIGameButton _informationButton;

        [SerializeField]
        private UIGameButton _inquiryButton;

        private bool _isInitialized;

        private SakashoWebView _webView = new SakashoWebView();

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            base.Initialize();

            _webView.Initialize();

            // ThrottleFirst passes the first tap and drops further taps for half a second, so a
            // quick double tap opens one web view.
            var throttleSpan = TimeSpan.FromSeconds(0.5f);

            _informationButton
                .OnClickAsObservable()
                .ThrottleFirst(throttleSpan)
                .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.Information, string.Empty))
                .RethrowIfSakashoException()
                .Subscribe()
                .AddTo(this);

            // The button stays hidden until a lookup in Show finds a support URL for it.
            _informationButton.gameObject.SetActive(false);

            _inquiryButton
                .OnClickAsObservable()
                .ThrottleFirst(throttleSpan)
                .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.Inquiry, string.Empty))
                .RethrowIfSakashoException()
                .Subscribe()
                .AddTo(this);

            _inquiryButton.gameObject.SetActive(false);

            _isInitialized = true;
        }

        /// <summary>
        /// ボタンの表示非表示
        /// </summary>
        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type) {
            Initialize();

            // All back-key handlers registered earlier are removed before the window opens.
            BackKeyManager.Instance.ClearBackKeyStack();
            base.Show(false);
            // Formatted with "en", the pattern becomes \[en\](.*?)\[/en\]. Singleline lets the
            // capture span newlines, and the lazy match stops at the first closing tag. Example:
            // "[ja]A[/ja][en]B\nC[/en]" on a non-Japanese device gives "B\nC".
            string pattern = "\\[{0}\\](.*?)\\[/{0}\\]";

            var regex = LocalizationManager.Instance.IsJapanese()
                ? new Regex(string.Format(pattern, "ja"), RegexOptions.Singleline)
                : new Regex(string.Format(pattern, "en"), RegexOptions.Singleline);

            var match = regex.Match(exceptionModalMessage.Message);

            var maintenanceMessage = string.Empty;

            // When there is no tag for the language, the body stays empty instead of showing the
            // raw message.
            if (match.Success)
            {
                maintenanceMessage = match.Groups[1].ToString();
            }

            _titleText.text = LocalizationManager.Instance.GetText("COMMON_MAINTENANCE_TITLE");
            _bodyText.text = maintenanceMessage;

            // The error handler is empty, so a failed lookup only leaves its button hidden.
            new SakashoGetSupportSiteUrlProcess()
                .StartProcess(SakashoGetSupportSiteUrlProcess.Target.Information)
                .RethrowIfSakashoException()
                .Subscribe(result =>
                {
                    _informationButton.gameObject.SetActive(true);
                }, error =>
                {
                });

            new SakashoGetSupportSiteUrlProcess()
                .StartProcess(SakashoGetSupportSiteUrlProcess.Target.Inquiry)
                .RethrowIfSakashoException()
                .Subscribe(result =>
                {
                    _inquiryButton.gameObject.SetActive(true);
                }, error =>
                {
                });

        }

        /// <summary>
        /// 非表示
        /// </summary>
        public virtual void Hide() {
            base.Hide();
        }
    }
}
