/*
 * Confirmation dialog shown before entering the arena, displaying what the player owns and what
 * the entry fee costs. Show must come after Initialize, since Initialize also prepares the web
 * view that the legal-notice button opens. Show records the fee type and fills both counts. It
 * enables confirm only when the player can pay, shows the images for just that fee type, then
 * opens the window. SelectedEntryFeeType keeps the value from the last Show after the window
 * closes.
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
    public class ArenaEnterConfirmModalWindow : YesOrNoModalWindow
    {
        public enum EntryFeeType
        {
            ArenaChip,
            Gem
        }

        /// <summary>
        /// Written only by Show and kept until the next Show, so it always names the fee type that
        /// was last displayed.
        /// </summary>
        public EntryFeeType SelectedEntryFeeType { get; private set; }
        
        [SerializeField]
        [Tooltip("モーダル上部の大きいアリーナチップ画像")]
        private GameObject _arenaChipResourceImageGameObject;

        [Tooltip("モーダル上部の大きいジェム画像")]
        [SerializeField]
        private GameObject _gemResourceImageGameObject;
        
        [Tooltip("所持数のヘッドについている小さなアリーナチップアイコン")]
        [SerializeField]
        private GameObject _arenaChipResourceIconGameObject;

        [Tooltip("所持数のヘッドについている小さなジェムアイコン")]
        [SerializeField]
        private GameObject _gemResourceIconGameObject;

        [SerializeField]
        private Text _resourcePossessionNumText;

        [SerializeField]
        private Text _resourceRequiredNumText;

        [SerializeField]
        private PatternButton _confirmButton;

        /// <summary>
        /// Prepared in Initialize; OnClickTokshohoButton needs Initialize to have run first.
        /// </summary>
        private readonly SakashoWebView _webView = new SakashoWebView();

        public override void Initialize()
        {
            base.Initialize();
            _webView.Initialize();
        }

        public void Show(int resourcePossessionNum, int resourceRequiredNum, EntryFeeType entryFeeType)
        {
            SelectedEntryFeeType = entryFeeType;

            // "N0" formats with group separators and no decimals under the current culture, e.g.
            // 12345 becomes "12,345" in an English culture.
            _resourcePossessionNumText.text = resourcePossessionNum.ToString("N0");
            _resourceRequiredNumText.text = resourceRequiredNum.ToString("N0");
            // Enables confirm only when the player can pay, e.g. 3 owned against 5 required leaves
            // it disabled, while 5 against 5 enables it.
            _confirmButton.SetButtonEnabled(resourcePossessionNum >= resourceRequiredNum);

            // All four visuals are hidden first so a previous Show cannot leave the other fee's
            // image on screen; a value outside both cases leaves all four hidden.
            _arenaChipResourceImageGameObject.SetActive(false);
            _arenaChipResourceIconGameObject.SetActive(false);
            _gemResourceImageGameObject.SetActive(false);
            _gemResourceIconGameObject.SetActive(false);

            switch (entryFeeType)
            {
                case EntryFeeType.ArenaChip:
                    _arenaChipResourceImageGameObject.SetActive(true);
                    _arenaChipResourceIconGameObject.SetActive(true);
                    break;
                case EntryFeeType.Gem:
                    _gemResourceImageGameObject.SetActive(true);
                    _gemResourceIconGameObject.SetActive(true);
                    break;
            }
            
            // The base window is opened only after every text, button and image is set.
            base.Show();
        }

        /// <summary>
        /// Unity側からコールされるメソッド
        /// 特定商法取引法ボタンを押したときにWebViewを表示する
        /// </summary>
        /// <remarks>
        /// 親の'YesOrNoModalWindow.cs'でModalWindowの'Close()'を可能にするメソッドが定義されているが、
        /// このモーダルの'Close()'はしてはいけない
        ///
        /// 閉じる場合には自分の子にある'このモーダルを閉じる'ボタンを押す
        /// </remarks>>
        public void OnClickTokshohoButton()
        {
            // AddTo ties the subscription to this component, so UniRx disposes it when the
            // GameObject is destroyed.
            Observable.ReturnUnit()
                // ダブル起動防止
                .ThrottleFirst(System.TimeSpan.FromSeconds(0.5))
                // 特商法ページを開く
                .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.TokushoHo))
                .Subscribe()
                .AddTo(this);
        }

        /// <summary>
        /// 連打防止
        /// アリーナ参加リクエストが通るまでボタンの連打を止めるため、参加中にボタンを押しても通信が発生しない
        /// </summary>
        public void DisableConfirmButton()
        {
            _confirmButton.SetButtonEnabled(false);
        }

        /// <summary>
        /// Hands null to the base class as the close animation name.
        /// </summary>
        protected override string _GetCloseAnimationName()
        {
            return null;
        }
    }
}
