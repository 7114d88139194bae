/*
 * Holds a recipe-search sort target chosen in the inspector and exposes it read-only, so a
 * sort-target option can report its value.
 */
using Mana.Model.Deck;
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition
{
    public class SortTargetSelector : GameBehaviour
    {
        [SerializeField]
        private UserRecipeSearchCondition.SortTargetType _sortTargetType;

        public UserRecipeSearchCondition.SortTargetType SortTargetType
        {
            get { return _sortTargetType; }
        }
    }
}
