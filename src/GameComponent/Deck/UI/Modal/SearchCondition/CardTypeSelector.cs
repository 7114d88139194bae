/*
 * Holds a card type set in the inspector and exposes it read-only for search conditions.
 */
using Mana.Model.Card;
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Modal.SearchCondition
{
    public class CardTypeSelector : GameBehaviour
    {
        [SerializeField]
        private CardType _cardType;

        public CardType CardType
        {
            get { return _cardType; }
        }
    }
}
