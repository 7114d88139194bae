/*
 * Summarises a card sale in a yes/no modal. It shows the number of cards, how many have rarity
 * RARE or higher, how many are golden, the total DustNumForSell and the dust currently owned. The
 * single-card overload wraps the card in a one-item list. The list is kept so the caller can read
 * it back through CardInfoList.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;
using static Mana.Model.Config.Card;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListBreakConfirmModalWindow : YesOrNoModalWindow {
        // デザイナーで扱う
        [SerializeField] private Text _sellCardNumText;
        [SerializeField] private Text _rareOrMoreCardNumText;
        [SerializeField] private Text _goldenCardNumText;
        [SerializeField] private Text _totalSaleDustNumText;
        [SerializeField] private Text _dustPossessionNumText;

        private List<CardInfo> _cardInfoList;
        /// <summary>
        /// Wraps the list stored by the last Show; it should only be read after Show has run at
        /// least once.
        /// </summary>
        public ReadOnlyCollection<CardInfo> CardInfoList {
            get { return _cardInfoList.AsReadOnly(); }
        }

        public void Show(CardInfo cardInfo, int dustPossessionNum) {
            Show(new List<CardInfo>{cardInfo}, dustPossessionNum);
        }

        public void Show(List<CardInfo> cardInfoList, int dustPossessionNum) {

            Show();

            var cardNum = cardInfoList.Count;
            // Counts cards whose rarity compares greater than or equal to RARE.
            var rareOrMoreCardNum = cardInfoList.Count(cardInfo => cardInfo.Rarity >= Rarity.RARE);
            var goldenCardNum = cardInfoList.Count(cardInfo => cardInfo.IsGolden);
            var totalDustNum = cardInfoList.Sum(cardInfo => cardInfo.DustNumForSell);

            _sellCardNumText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_BREAK_CONFIRM_BREAK_CARD_NUMBER", cardNum);
            _rareOrMoreCardNumText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_BREAK_CONFIRM_BREAK_CARD_RARE_NUMBER", rareOrMoreCardNum);
            _goldenCardNumText.text = LocalizationManager.Instance.GetText("DECK_SCENE_MODAL_CARD_LIST_BREAK_CONFIRM_BREAK_CARD_GOLDEN_NUMBER", goldenCardNum);
            // The "#,0" format adds group separators and no decimals, so 12345 shows as "+12,345"
            // and 0 shows as "+0".
            _totalSaleDustNumText.text = string.Format("+{0:#,0}", totalDustNum);
            _dustPossessionNumText.text = string.Format("{0:#,0}", dustPossessionNum);

            // Stores the caller's own list reference, not a copy.
            _cardInfoList = cardInfoList;
        }
    }
}
