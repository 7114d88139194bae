/*
 * Shows a list of deck names alongside a card in a yes/no modal. Item rows are pooled: they are
 * spawned only when the list is longer than any list before it and are reused afterwards. Hide
 * deactivates all pooled rows.
 */
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListBreakAlertModalWindow : YesOrNoModalWindow {
        // デザイナーで扱う
        [SerializeField] private GameObject _cardBreakAlertItemPrefab;
        [SerializeField] private Transform _listParentTransform;

        public CardInfo CardInfo { get; private set; }
        public void Show(List<string> deckNameList, CardInfo cardInfo) {
            Show();
            CardInfo = cardInfo;
            // Rows are filled in index order, so _AddItem never meets an index more than one past
            // the pool's end.
            for (int i = 0; i < deckNameList.Count; i++) {
                _AddItem(i, deckNameList[i]);
            }
        }

        public override void Hide() {
            _cardBreakAlertItemList.ForEach((item) => { item.CachedGameObject.SetActive(false); });
            base.Hide();
            }

        private List<CardBreakAlertItem> _cardBreakAlertItemList = new List<CardBreakAlertItem>();
        private void _AddItem(int index, string deckName) {
            // Spawns a row only when the index is past the pool; with 2 pooled rows and 3 names,
            // rows 0 and 1 are reused and row 2 is created.
            if (index > _cardBreakAlertItemList.Count - 1) {
                _cardBreakAlertItemList.Add(CommonUITools.SpawnPrefab<CardBreakAlertItem>(_cardBreakAlertItemPrefab, _listParentTransform, true));
                }
            var item = _cardBreakAlertItemList[index];
            item.Initialize(deckName);
            item.CachedGameObject.SetActive(true);
            }
        }
}
