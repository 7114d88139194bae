/*
 * Indexes which decks use each card and how many copies each deck holds, built once from the
 * user's deck list. Callers can then ask for the largest copy count any single deck holds, or for
 * the ids of the decks containing a card.
 */
using Mana.Framework.GameComponent;

namespace Mana.Model.Deck
{
    using System.Collections.Generic;
    using System.Linq;
    using Mana.Model.Reward;

    /// <summary>
    /// デッキに入れているカードのコレクション
    /// </summary>
    public class DeckCardInUseCollection
    {
        // MEMO: cardId -> [deckId -> 同じカードが存在する枚数]
        private Dictionary<uint, Dictionary<uint, int>> _cardIdToDeckIdToCountMap = new Dictionary<uint, Dictionary<uint, int>>();

        // cardIdに対し複数デッキを集計して最大で何枚使用しているか
        private Dictionary<uint, int> _cardIdToMaxCountMap;

        /// <summary>
        /// If card 7 appears twice in deck 1 and three times in deck 2, its per-deck map is {1: 2,
        /// 2: 3} and its maximum is 3, not the total 5. Later deck edits are not reflected, so a
        /// new collection has to be built.
        /// </summary>
        public DeckCardInUseCollection(List<UserDeck> userDeckList)
        {
            // cardIdを登録
            // cardIdが使われているデッキを登録
            userDeckList.ForEach(userDeck =>
            {
                userDeck.CardIdList.ToList().ForEach(cardId =>
                {
                    // cardIdが存在しなければ登録
                    if (!_cardIdToDeckIdToCountMap.ContainsKey(cardId))
                    {
                        _cardIdToDeckIdToCountMap[cardId] = new Dictionary<uint, int>();
                    }

                    // cardIdが使われているデッキを登録(二重で登録しない)
                    var deckIdToCountMap = _cardIdToDeckIdToCountMap[cardId];
                    if (!deckIdToCountMap.ContainsKey(userDeck.ID))
                    {
                        deckIdToCountMap[userDeck.ID] = 0;
                    }
                    deckIdToCountMap[userDeck.ID]++;
                });
            });

            // カウントする
            _cardIdToMaxCountMap = _cardIdToDeckIdToCountMap.Keys.ToDictionary(cardId => cardId, cardId => _cardIdToDeckIdToCountMap[cardId].Values.Max());
        }

        public int GetMaxUsedNum(uint cardId)
        {
            // A card that appears in no deck gives 0.
            if (!_cardIdToMaxCountMap.ContainsKey(cardId))
            {
                return 0;
            }

            return _cardIdToMaxCountMap[cardId];
        }

        public List<uint> GetInUseDeckIdList(uint cardId)
        {
            if (!_cardIdToDeckIdToCountMap.ContainsKey(cardId)) { return new List<uint>(); }
            if (_cardIdToDeckIdToCountMap[cardId] == null) { return new List<uint>(); }

            // Deck ids come back in no guaranteed order.
            return _cardIdToDeckIdToCountMap[cardId].Keys.ToList();
        }
    }
}
