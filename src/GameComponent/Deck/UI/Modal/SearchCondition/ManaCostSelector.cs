/*
 * Holds a mana cost set in the inspector and exposes it read-only for filtering.
 */
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Modal.SearchCondition
{
    public class ManaCostSelector : GameBehaviour
    {
        [SerializeField]
        private int _manaCost;

        public int ManaCost
        {
            get { return _manaCost; }
        }
    }
}
