/*
 * Asks the user to confirm creating a card in a yes/no modal. It stores the CardInfo for the
 * caller and shows the card's buy cost, its name and the dust owned, which is formatted with
 * separators (1500 → "1,500").
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListCreateConfirmModalWindow : YesOrNoModalWindow {
        // デザイナーで扱う
        [SerializeField] private Text _useDustNumText;
        [SerializeField] private Text _dustPossessionNumText;

        public CardInfo CardInfo { get; private set; }

        public void Show(CardInfo cardInfo, int dustPossessionNum) {

            Show();

            CardInfo = cardInfo;
            _useDustNumText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_CREATE_CONFIRM_TEXT",
                    cardInfo.DustNumForBuy, cardInfo.Name);
            _dustPossessionNumText.text = string.Format("{0:#,0}", dustPossessionNum);
        }
    }
}
