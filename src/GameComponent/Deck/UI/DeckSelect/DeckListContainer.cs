/*
 * Shows or hides its own GameObject and re-raises the recipe button's click as
 * onRecipeButtonClicked. Initialize does nothing.
 */
using UnityEngine;

using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
    public class DeckListContainer : GameBehaviour
    {
        [SerializeField]
        private UIGameButton _recipeButton;

        /// <summary>
        /// The no-op default lets the event be raised safely when nothing has subscribed.
        /// </summary>
        public event System.Action onRecipeButtonClicked = () => { };

        public void Initialize()
        {
        }
    
        public void Show()
        {
            CachedGameObject.SetActive(true);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        public void OnRecipeButtonClicked()
        {
            onRecipeButtonClicked();
        }
    }
}
