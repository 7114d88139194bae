/*
 * Confirmation dialog for retiring from an arena run. Show re-enables the confirm button each
 * time. DisableConfirmButton lets the caller lock it while a request is pending. The legal-notice
 * button opens through a web view that Initialize prepares, so Initialize must come first.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Service;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Mana.GameComponent.Arena.UI.Modal
{
    public class ArenaRetireConfirmModalWindow : YesOrNoModalWindow
    {
        [SerializeField] 
        private PatternButton _confirmButton;

        private readonly SakashoWebView _webView = new SakashoWebView();

        public override void Initialize()
        {
            base.Initialize();
            _webView.Initialize();
        }
        
        public override void Show()
        {
            // Re-enabled on every Show, so a lock from DisableConfirmButton during an earlier
            // opening does not carry over.
            _confirmButton.SetButtonEnabled(true);

            base.Show();
        }

        public void DisableConfirmButton()
        {
            _confirmButton.SetButtonEnabled(false);
        }

        /// <summary>
        /// Unity側からコールされるメソッド
        /// 特定商法取引法ボタンを押したときにWebViewを表示する
        /// </summary>
        public void OnClickTokshohoButton()
        {
            // AddTo disposes the subscription with this component's GameObject.
            Observable.ReturnUnit()
                // ダブル起動防止
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.5))
                // 特商法ページを開く
                .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.TokushoHo))
                .Subscribe()
                .AddTo(this);
        }
    }
}
