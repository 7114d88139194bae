/*
 * Raises onClicked from its click handler; the no-op default means it can fire with no
 * subscribers.
 */
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    public class DeckNewContainer : GameBehaviour
    {
        public event System.Action onClicked = () => { };

        public void OnClicked()
        {
            onClicked();
        }
    }
}
