/*
 * Holds a recipe-search sort order chosen in the inspector and exposes it read-only for building
 * search conditions.
 */
using Mana.Model.Deck;
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition
{
    public class SortOrderSelector : GameBehaviour
    {
        [SerializeField]
        private UserRecipeSearchCondition.SortOrderType _sortOrderType;

        public UserRecipeSearchCondition.SortOrderType SortOrderType
        {
            get { return _sortOrderType; }
        }
    }
}
