/*
 * Dialog whose only action quits the app: the button and the back key both call
 * GracefulApplicationQuit. Show wires the button, fills the title and body from the message, and
 * opens the window.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using UniRx;
using UnityEngine;

namespace Mana.Framework.Exception
{
    public class QuitModalWindow : ExceptionModalView
    {
        [SerializeField]
        private UIGameButton _button;

        public override void Show(ExceptionModalMessage exceptionModalMessage, ExceptionDialogType type)
        {
            // A subscription is added on each Show call and lasts until this component is
            // destroyed.
            _button
                .OnClickAsObservable()
                .Subscribe(_ => _Quit())
                .AddTo(this);

            _titleText.text = exceptionModalMessage.Title;
            _bodyText.text = exceptionModalMessage.Message;
            base.Show();
        }

        protected override void SetBackKeyAfterOpen()
        {
            _backKeySeq = BackKeyManager.Instance.PushBackKey(_Quit, false);
        }

        private void _Quit()
        {
            GameApplication.GameApplication.Instance.GracefulApplicationQuit();
        }
    }
}
