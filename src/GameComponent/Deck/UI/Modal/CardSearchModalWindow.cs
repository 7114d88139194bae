/*
 * Lets the user toggle rarity and mana cost filters and edit a text query on a search condition,
 * recounting after each change how many of the given cards pass it. Show must run first: it stores
 * the condition and card list that every other method reads, fills the input field from the stored
 * query and counts once before opening. Search commits any uncommitted field text, passes the
 * condition to listeners and hides; cancel only notifies and hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Deck.UI.Modal.SearchCondition;
using Mana.Model.Card;
using Mana.Model.Deck;

namespace Mana.GameComponent.Deck.UI.Modal {
    /// <summary>
    /// Card search window: rarity, mana cost and text filters over a working copy of the
    /// caller's condition. The number of cards the copy lets through is shown as it changes;
    /// the search button hands the copy to the listeners and closes, cancel drops it.
    /// </summary>
    public class CardSearchModalWindow : ModalWindow {
        [SerializeField] private Text _searchedCardNumText;
        [SerializeField] private InputField _queryInputField;

        public event Action<UserCardSearchCondition> onSearchButtonClicked = delegate { };
        public event Action onCancelButtonClicked = delegate { };

        private UserCardSearchCondition _condition;
        private List<CardInfo> _cardInfoList = new List<CardInfo>();

        /// <summary>The condition being edited.</summary>
        public UserCardSearchCondition EditingCondition {
            get { return _condition; }
        }

        public int SearchedCardNum { get; private set; }

        public void Show(UserCardSearchCondition userCardSearchCondition, List<CardInfo> cardInfoList) {
            _condition = userCardSearchCondition;
            // A null card list becomes an empty one, so the count shows 0.
            _cardInfoList = cardInfoList ?? new List<CardInfo>();
            if (_queryInputField != null) {
                _queryInputField.text = _condition.CardTextFilterQuery ?? string.Empty;
            }
            _UpdateSearchedCardNum();
            Show();
        }

        public void ToggleRarity(RaritySelector selector) {
            // A rarity already in the list is removed, otherwise added, so pressing the same
            // selector twice leaves the list as it was.
            if (_condition.RarityFilterList.Contains(selector.Rarity)) {
                _condition.RemoveRarityFilter(selector.Rarity);
            } else {
                _condition.AddRarityFilter(selector.Rarity);
            }
            _UpdateSearchedCardNum();
        }

        public void ToggleManaCost(ManaCostSelector selector) {
            if (_condition.CostFilterList.Contains(selector.ManaCost)) {
                _condition.RemoveCostFilter(selector.ManaCost);
            } else {
                _condition.AddCostFilter(selector.ManaCost);
            }
            _UpdateSearchedCardNum();
        }

        public void SetQuery(string query) {
            _condition.CardTextFilterQuery = query;
            // The same text goes into both query fields.
            _condition.OriginalQuery = query;
            _UpdateSearchedCardNum();
        }

        public void OnSearchButtonClicked() {
            // Field text is committed only when it differs from the stored query, with null taken
            // as empty, so edits never passed to SetQuery still reach the listeners.
            if (_queryInputField != null && _queryInputField.text != (_condition.CardTextFilterQuery ?? string.Empty)) {
                SetQuery(_queryInputField.text);
            }
            onSearchButtonClicked(_condition);
            Hide();
        }

        public void OnCancelButtonClicked() {
            onCancelButtonClicked();
            Hide();
        }

        protected void _UpdateSearchedCardNum() {
            // Every change refilters the whole list rather than adjusting the previous count.
            SearchedCardNum = _condition.ApplyFilter(_cardInfoList).Count;
            if (_searchedCardNumText != null) {
                _searchedCardNumText.text = SearchedCardNum.ToString();
            }
        }
    }
}
