/*
 * A restore confirmation dialog whose OK button runs onRecoverClicked through CallbackUtil.Run
 * without hiding the window.
 */
using System;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductRecoverConfirmModalWindow : ModalWindow
    {
        public event Action onRecoverClicked = () => { };

        public ProductRecoverConfirmModalWindow() : base()
        {
        }

        public void ClickOkButton()
        {
            Library.CallbackUtil.Run(onRecoverClicked);
        }
    }
}
