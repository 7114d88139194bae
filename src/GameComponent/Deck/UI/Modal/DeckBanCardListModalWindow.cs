using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI;

namespace Mana.GameComponent.Deck.UI.Modal {
    /// <summary>
    /// Tells that the chosen deck holds cards that can't be used now (banned, or not the guardian's), one name a line;
    /// the deck can't be taken into a battle until they are out.
    /// </summary>
    public class DeckBanCardListModalWindow : ModalWindow {
        [SerializeField] private Text _cardNameListText;

        public IList<string> CardNameList { get; private set; }

        public void Show(List<string> cardNameList) {
            CardNameList = cardNameList.AsReadOnly();
            if (_cardNameListText != null) {
                _cardNameListText.text = string.Join("\n", cardNameList);
            }
            Show();
        }
    }
}
