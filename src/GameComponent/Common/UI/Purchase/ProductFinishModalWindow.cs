/*
 * A completion dialog. Show stores a callback, and OK hides the window and then runs that callback
 * through CallbackUtil.Run.
 */
using System;
using Mana.Library;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductFinishModalWindow : ModalWindow
    {
        /// <summary>
        /// Stays null until Show(Action) runs.
        /// </summary>
        private Action _finishCallback = null;

        public ProductFinishModalWindow() : base()
        {
        }

        public void Show(Action finishCallback)
        {
            _finishCallback = finishCallback;
            base.Show();
        }

        public void ClickOkButton()
        {
            Hide();
            CallbackUtil.Run(_finishCallback);
        }
    }
}
