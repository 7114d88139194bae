/*
 * Card odds panel with rarity tabs. Initialize groups the cards by rarity once and wires each tab
 * to show its group. Show activates the panel and selects the first tab. Each tab click writes the
 * rarity name, the per-card odds as a percentage, and the card names. It then resets the
 * scrollbar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;
using static Mana.Model.Config.Card;
using UnityEngine;
using UnityEngine.UI;
using Rarity = Mana.Model.Config.Card.Rarity;

namespace Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal
{
    /// <summary>
    /// アリーナのタイトル画面，カード排出率リストボタンを押したときに，登場するモーダル上の，カードレアリティごとのカード一覧を持つエンティティ
    /// </summary>
    public class CardOddsListContainer : GameBehaviour
    {
        [SerializeField]
        private List<ArenaRewardRarityTab> _arenaRewardRarityTabList;
        
        [SerializeField]
        private Scrollbar _scrollbar;

        [SerializeField]
        private Text _rarityNameText;

        [SerializeField]
        private Text _cardOddsListCautionText;

        [SerializeField]
        private Text _cardListText;

        private List<CardInfo> _cardInfoList;
        /// <summary>
        /// Keyed by the int value of Rarity; Initialize fills in a list for every value from BASIC
        /// to LEGENDARY, even those with no cards.
        /// </summary>
        private Dictionary<int, List<CardInfo>> _rarityToCardInfoListMap;

        /// <summary>
        /// Indexed by tab position, in the same order as _IndexToRarity: legendary, epic, rare,
        /// common, then uncommon.
        /// </summary>
        private readonly string[] _RARITY_TEXT =
        {
            "COMMON_CARD_RARITY_LEGENDARY",
            "COMMON_CARD_RARITY_EPIC",
            "COMMON_CARD_RARITY_RARE",
            "COMMON_CARD_RARITY_COMMON",
            "COMMON_CARD_RARITY_UNCOMMON"
        };

        public void Initialize(List<CardInfo> cardInfoList)
        {
            _cardInfoList = cardInfoList;
            _rarityToCardInfoListMap = new Dictionary<int, List<CardInfo>>();

            // Walks the int range from BASIC to LEGENDARY, so each rarity whose value lies in that
            // range gets a bucket.
            for (var rarity = (int) Rarity.BASIC; rarity <= (int) Rarity.LEGENDARY; rarity++)
            {
                _rarityToCardInfoListMap[rarity] = new List<CardInfo>();
            }

            // A card whose rarity value has no bucket makes the indexer throw
            // KeyNotFoundException.
            _cardInfoList.ForEach(cardInfo => _rarityToCardInfoListMap[(int) cardInfo.Rarity].Add(cardInfo));

            for (var i = 0; i < _arenaRewardRarityTabList.Count; i++)
            {
                // The loop variable is copied so each tab's lambda keeps its own index instead of
                // sharing one variable.
                var index = i;
                var arenaRewardRarityTab = _arenaRewardRarityTabList[i];
                // Handlers are added on every Initialize, so calling it twice would run each tab's
                // handler twice.
                arenaRewardRarityTab.onTabClick += () => _OnRarityTabClicked(index);
                arenaRewardRarityTab.UpdateView();
            }
        }

        public void Show()
        {
            CachedGameObject.SetActive(true);

            // The first tab is turned on and redrawn before its content is loaded, so the selected
            // tab and the shown list match.
            _arenaRewardRarityTabList[0].IsOn = true;
            _arenaRewardRarityTabList[0].UpdateView();
            _OnRarityTabClicked(0);
        }

        public void Hide()
        {
            CachedGameObject.SetActive(false);
        }

        private void _OnRarityTabClicked(int index)
        {
            var rarity = _IndexToRarity(index);
            var cardInfoList = _rarityToCardInfoListMap[rarity];
            _rarityNameText.text = GameSingleton<LocalizationManager>.Instance.GetText(_RARITY_TEXT[index]);

            // Every card in a rarity is treated as equally likely, e.g. 3 cards give 1/3, and an
            // empty rarity gives 0 rather than dividing by zero.
            double cardOddsRatio = cardInfoList.Count == 0 ? 0 : (float) 1 / cardInfoList.Count;
            // Converts to a percentage truncated to four decimals: 1/3 × 1,000,000 = 333,333.3…,
            // floored to 333,333, then divided by 10,000 gives 33.3333.
            var rewardCardOddsRatio = Math.Floor(cardOddsRatio * 10000 * 100) / 10000;
            _cardOddsListCautionText.text =
                GameSingleton<LocalizationManager>.Instance.GetText("ARENA_MODAL_REWARD_LIST_CARD_ODDS_LIST_CAUTION_TEXT", rewardCardOddsRatio);

            // DefaultIfEmpty supplies one empty string, so an empty rarity shows blank text
            // instead of making Aggregate throw.
            _cardListText.text = cardInfoList.Select(cardInfo => cardInfo.Name).DefaultIfEmpty(string.Empty).Aggregate((a, b) => a + "\n" + b);
            _scrollbar.value = 1;
        }

        /// <summary>
        /// Indices 0 to 3 map to legendary, epic, rare and common; any other index, including 4,
        /// falls through to LEGENDARY.
        /// </summary>
        private int _IndexToRarity(int index)
        {
            switch (index)
            {
                case 0:
                    return (int) Rarity.LEGENDARY;
                case 1:
                    return (int) Rarity.EPIC;
                case 2:
                    return (int) Rarity.RARE;
                case 3:
                    return (int) Rarity.COMMON;
            }

            return (int) Rarity.LEGENDARY;
        }
    }
}
