/*
 * One row of the product list. SetItemSet fills the name, amount, price and image from a product
 * model and keeps that model, which the buy button passes to onBuyClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using Mana.Resource;

namespace Mana.GameComponent.Common.UI.Purchase
{
    public class ProductListBase : GameBehaviour
    {
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _amountText;
        [SerializeField] private Text _priceText;
        [SerializeField] private RawImage _itemImage;
        [SerializeField] private Image _frameImage;
        [SerializeField] private GameObject _badgeGameObject;
        /// <summary>
        /// Index 0 is the frame for ordinary products and index 1 is the frame for first-time-only
        /// products, so the array needs at least two entries.
        /// </summary>
        [SerializeField] private GameObject[] _frameGameObject;

        public event System.Action<ProductItemSetModel> onBuyClicked = (a) => { };

        private ProductItemSetModel _itemSetModel = null;

        public ProductListBase() : base()
        {
        }

        public void SetItemSet(ProductItemSetModel itemSetModel)
        {
            _itemSetModel = itemSetModel;
            _nameText.text = itemSetModel.Name;
            _amountText.text = itemSetModel.GetAmountText();
            _priceText.text = itemSetModel.GetPriceText();
            _itemImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Item, itemSetModel.ImageId);
            // Exactly one of the two frames is active, and the badge follows the first-time-only
            // flag.
            _frameGameObject[0].SetActive(!itemSetModel.IsFirstTimeOnly);
            _frameGameObject[1].SetActive(itemSetModel.IsFirstTimeOnly);
            _badgeGameObject.SetActive(itemSetModel.IsFirstTimeOnly);

        }

        public void ClickBuyButton()
        {
            // Raises the event with the model from the last SetItemSet call, or null if none was
            // set.
            this.onBuyClicked(_itemSetModel);
        }
    }
}
