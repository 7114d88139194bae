/*
 * A purchase confirmation dialog. Show keeps the product and fills the title with its price and
 * amount text, and the buy button raises onBuyClicked with that product.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductPurchaseConfirmModalWindow : ModalWindow
    {
        public event Action<ProductItemSetModel> onBuyClicked = (a) => { };
        [UnityEngine.SerializeField] private TextLocalization _titleTextLocalization = null;

        private ProductItemSetModel _productItemSetModel = null;

        public ProductPurchaseConfirmModalWindow() : base()
        {
        }

        public void Show(ProductItemSetModel productItemSetModel)
        {
            _productItemSetModel = productItemSetModel;
            _titleTextLocalization.SetValue(_productItemSetModel.GetPriceText(), _productItemSetModel.GetAmountText());
            base.Show();
        }

        public void ClickBuyButton()
        {
            // The window is not hidden here. The event receives the model from the last Show, or
            // null before any Show.
            this.onBuyClicked(_productItemSetModel);
        }
    }
}
