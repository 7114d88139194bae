using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Card;

namespace Mana.GameComponent.Deck.UI.Modal {
    /// <summary>
    /// Buy and sell buttons of the card detail windows, with the dust each costs or gives. Buying
    /// needs a craftable card and enough dust; selling needs a craftable card that the user owns,
    /// and is hidden when only buying is offered.
    /// </summary>
    public class CraftToolUI : GameBehaviour {
        [SerializeField] private Button _buyButton;
        [SerializeField] private Button _sellButton;
        [SerializeField] private GameObject _sellButtonContainer;
        [SerializeField] private Text _buyDustText;
        [SerializeField] private Text _sellDustText;
        [SerializeField] private Text _dustPossessionText;

        public event Action onClickBuyButton = delegate { };
        public event Action onClickSellButton = delegate { };

        private bool _isButtonBound;

        public GameObject SellButtonContainer {
            get { return _sellButtonContainer; }
        }

        public bool CanBuy { get; private set; }

        public bool CanSell { get; private set; }

        public void UpdateCraftView(CardInfo cardInfo, int cardPossessionNum, int dustPossessionNum, bool isOnlyBuy) {
            _BindButtons();
            CanBuy = cardInfo.IsCraftable && dustPossessionNum >= cardInfo.DustNumForBuy;
            CanSell = cardInfo.IsCraftable && cardPossessionNum > 0 && !isOnlyBuy;

            if (_buyButton != null) {
                _buyButton.interactable = CanBuy;
            }
            if (_sellButton != null) {
                _sellButton.interactable = CanSell;
            }
            if (_sellButtonContainer != null) {
                _sellButtonContainer.SetActive(!isOnlyBuy);
            }
            if (_buyDustText != null) {
                _buyDustText.text = cardInfo.DustNumForBuy.ToString();
            }
            if (_sellDustText != null) {
                _sellDustText.text = cardInfo.DustNumForSell.ToString();
            }
            if (_dustPossessionText != null) {
                _dustPossessionText.text = dustPossessionNum.ToString();
            }
        }

        /// <summary>Called by the buy button; does nothing while buying is not possible.</summary>
        public void OnClickBuyButton() {
            if (CanBuy) {
                onClickBuyButton();
            }
        }

        /// <summary>Called by the sell button; does nothing while selling is not possible.</summary>
        public void OnClickSellButton() {
            if (CanSell) {
                onClickSellButton();
            }
        }

        private void _BindButtons() {
            if (_isButtonBound) {
                return;
            }
            _isButtonBound = true;
            if (_buyButton != null) {
                _buyButton.onClick.AddListener(OnClickBuyButton);
            }
            if (_sellButton != null) {
                _sellButton.onClick.AddListener(OnClickSellButton);
            }
        }
    }
}
