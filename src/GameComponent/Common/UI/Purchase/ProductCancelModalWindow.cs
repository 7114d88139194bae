/*
 * A notice dialog whose OK button only hides it.
 */
namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductCancelModalWindow : ModalWindow
    {
        public ProductCancelModalWindow() : base()
        {
        }

        public void ClickOkButton()
        {
            Hide();
        }
    }
}
