/*
 * An error dialog whose OK button hides it and then runs onOkClicked through CallbackUtil.Run.
 */
using System;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ExistingTransactionErrorModalWindow : ModalWindow
    {
        public event Action onOkClicked = () => { };
        public ExistingTransactionErrorModalWindow() : base()
        {
        }

        public void ClickOkButton()
        {
            Hide();
            Library.CallbackUtil.Run(onOkClicked);
        }
    }
}
