/*
 * Shows a modal with an error message and runs the caller's callback from the window's onClosed
 * event. The callback therefore runs after the window closes, not when Show returns.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Library;

namespace Mana.GameComponent.Casual.UI.PrivateMatch
{
    /// <summary>
    /// プライベートマッチルームエラーモーダルウインドウ
    /// </summary>
    public class RoomErrorModalWindow : ModalWindow
    {
        #region UnityEditor参照用
        [SerializeField]
        private Text _messageText;
        #endregion
        
        private System.Action _endCallback;

        #region Public method
        public void Show(string errorMessage, System.Action endCallback)
        {
            this._messageText.text = errorMessage;
            this.onClosed += () =>
            {
                CallbackUtil.Run(endCallback);
            };
            base.Show();
        }
        #endregion

        protected override void SetTouchGuardClearAfterOpen(){
            base.SetTouchGuardClearAfterOpen();
        }
    }
}
