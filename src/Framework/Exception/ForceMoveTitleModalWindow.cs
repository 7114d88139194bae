/*
 * Dialog with one way out: the title button and the back key both clear the back-key stack and
 * switch to the Title scene. Show initializes, fills the title and body from the message, and
 * opens the window.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using UniRx;
using UnityEngine;

namespace Mana.Framework.Exception
{
    public class ForceMoveTitleModalWindow : ExceptionModalView
    {
        [SerializeField]
        private UIGameButton _titleButton;

        private bool _isInitialized;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // Show calls Initialize every time, so this flag keeps the title button from being
            // subscribed more than once.
            if (_isInitialized)
            {
                return;
            }

            // 基底モーダルを初期化
            base.Initialize();

            _titleButton
                .OnClickAsObservable()
                .Subscribe(_ => _GotoTitle())
                .AddTo(this);

            _isInitialized = true;
        }

        /// <summary>
        /// モーダルを表示
        /// </summary>
        /// <param name="exceptionModalMessage">エラーモーダルウィンドウで利用するモデル</param>
        /// <param name="type"></param>
        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            Initialize();
            _titleText.text = exceptionModalMessage.Title;
            _bodyText.text = exceptionModalMessage.Message;
            base.Show();
        }

        public virtual void Hide() { 
            base.Hide();
        }

        /// <summary>
        /// バックキーの設定
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {
            // The back key does the same as the title button.
            _backKeySeq = BackKeyManager.Instance.PushBackKey(_GotoTitle, false);
        }

        /// <summary>
        /// タイトルへ
        /// </summary>
        private void _GotoTitle()
        {
            // バックキーのクリア
            BackKeyManager.Instance.ClearBackKeyStack();

            SceneSwitcher.SwitchScene(Scenes.Title, null, string.Empty);
        }
    }
}
