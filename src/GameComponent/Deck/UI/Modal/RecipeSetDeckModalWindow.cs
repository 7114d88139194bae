/*
 * Shows the user's decks as toggles in one toggle group and records the id of the chosen deck.
 * Show reuses pooled toggle items by position and spawns a new one from the prefab only when the
 * deck list is longer than the pool. It fills each item and preselects the first deck. Each item
 * reports back through _OnSelected, which writes SelectedDeckId. Hide deactivates every pooled
 * item, so the next Show reactivates only the ones it fills.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.Model.Deck;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
    public class RecipeSetDeckModalWindow : YesOrNoModalWindow
    {
        [SerializeField]
        private Transform _toggleParentTransform;
        [SerializeField]
        private ToggleGroup _toggleGroup;
        [SerializeField]
        private GameObject _recipeSetDeckToggleItemPrefab;
        /// <summary>
        /// Items are matched to decks by index and are only ever added to this list, never removed.
        /// </summary>
        private List<RecipeSetDeckToggleItem> _toggleItemList
            = new List<RecipeSetDeckToggleItem>();
        
        public RecipeSetDeckModalWindow()
        {
        }
        
        /// <summary>
        /// Show makes the first item call back, so after Show this normally holds the first deck's
        /// id; an empty list runs no item and leaves the previous value.
        /// </summary>
        public uint SelectedDeckId { get; private set; }

        public void Show(List<UserDeck> userDeckList)
        {
            base.Show();

            // The index pairs each deck with a pool slot; for example, with 3 items pooled and 5
            // decks, indexes 3 and 4 spawn new items and 0 to 2 are reused.
            userDeckList
                .Select((userDeck, index) => new {index, userDeck})
                .ToList()
                .ForEach(c =>
                {
                    // The same test as index >= Count: this slot has no spawned item yet.
                    if (c.index > _toggleItemList.Count - 1)
                    {
                        var recipeSetDeckToggleItem = CommonUITools.SpawnPrefab<RecipeSetDeckToggleItem>(
                            _recipeSetDeckToggleItemPrefab,
                            _toggleParentTransform,
                            true);
                        _toggleItemList.Add(recipeSetDeckToggleItem);
                    }

                    _toggleItemList[c.index].Initialize(
                        c.userDeck.ID,
                        c.userDeck.Name,
                        c.index == 0,
                        _toggleGroup,
                        _OnSelected);
                    _toggleItemList[c.index].CachedGameObject.SetActive(true);
                });
        }

        /// <summary>
        /// Passing false skips base.Hide and only deactivates this window's object.
        /// </summary>
        public void Hide(bool withAnimation = true)
        {
            if (withAnimation)
            {
                base.Hide();
            }
            else
            {
                CachedGameObject.SetActive(false);
            }
            
            // Pooled items are hidden on both paths, so a later Show starts with no leftover items
            // visible.
            _toggleItemList.ForEach(item => { item.CachedGameObject.SetActive(false); });
        }

        private void _OnSelected(RecipeSetDeckToggleItem item)
        {
            SelectedDeckId = item.DeckId;
        }
    }

    [RequireComponent(typeof(Toggle))]
    public class RecipeSetDeckToggleItem : GameBehaviour
    {
        [SerializeField]
        private Text _deckNameText;
        
        private Toggle _toggle;
        private ToggleGroup _toggleGroup;
        /// <summary>
        /// The no-op default lets OnSelected invoke the callback before Initialize without a null
        /// check.
        /// </summary>
        private System.Action<RecipeSetDeckToggleItem> _onSelected = a => { };

        public RecipeSetDeckToggleItem()
        {
        }
        
        public uint DeckId { get; private set; }

        private void Awake()
        {
            // RequireComponent guarantees a Toggle here; Initialize depends on this cached
            // reference, so it must run after Awake.
            _toggle = GetComponent<Toggle>();
        }

        public void Initialize(
            uint deckId,
            string deckName,
            bool isSelected,
            ToggleGroup toggleGroup,
            System.Action<RecipeSetDeckToggleItem> onSelected)
        {
            DeckId = deckId;
            _deckNameText.text = deckName;
            _toggle.isOn = isSelected;
            _toggle.group = toggleGroup;
            _onSelected = onSelected;

            // The preselected item fires the callback itself, so the window learns the default
            // choice without user input.
            if (isSelected)
            {
                OnSelected();
            }
        }

        public void OnSelected()
        {
            // Nothing happens while the toggle is off, so a call made as an item turns off leaves
            // the window's selection alone.
            if (_toggle.isOn)
            {
                Mana.GameComponent.Common.Sound.GameAudioManager.Instance.PlaySE(
                    Mana.GameComponent.Common.Sound.GameAudioManager.BankType.SE_Common,
                    "cmn_check_on",
                    false,
                    null);
                _onSelected(this);
            }
        }
    }
}
