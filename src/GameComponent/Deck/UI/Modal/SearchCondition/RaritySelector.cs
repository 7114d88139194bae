/*
 * Holds a rarity value set in the inspector and exposes it read-only for search-condition
 * filtering.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal.SearchCondition
{
    public class RaritySelector : GameBehaviour
    {
        [SerializeField]
        private int _rarity;
        
        public int Rarity
        {
            get { return _rarity; }
        }
    }
}
