/*
 * Writes the current deck count and the configured deck maximum into two texts, each padded to at
 * least two digits.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    public class DeckFrontNavigation : GameBehaviour
    {
        [SerializeField]
        private Text _maxDeckNumText;

        [SerializeField]
        private Text _deckNumText;

        public void UpdateDeckNumText(int deckNum)
        {
           // "{0:00}" pads to two digits, so 7 shows as "07"; a value with three or more digits is
           // shown in full.
           _maxDeckNumText.text = string.Format("/{0:00}", Model.Config.MAX_DECK_NUM);
           _deckNumText.text = string.Format("{0:00}", deckNum);
        }
    }
}
