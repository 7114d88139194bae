/*
 * Builds lookups of a user's owned cards from a list of possession records and answers count and
 * selection queries over them. The constructor folds the records into three maps: a total count
 * per card id, one CardInfo per card id, and, per status id, a list holding one CardInfo entry per
 * owned copy. Every query reads only these maps. A card id missing from the count map is reported
 * as new, with zero copies.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;
using Mana.Model.PlayerData;

namespace Mana.Model.Deck {
    public class UserCardPossession {
        private      Dictionary<uint, int>                   _cardIdToNumMap;
        private      Dictionary<uint, CardInfo>              _cardIdToCardInfoMap;
        private      Dictionary<uint, List<CardInfo>>        _cardStatusIdToCardInfoListMap;
        public UserCardPossession(List<UserCardPossessionModel> modelList) {
            _cardIdToNumMap                     = new Dictionary<uint, int>();
            _cardIdToCardInfoMap                = new Dictionary<uint, CardInfo>();
            _cardStatusIdToCardInfoListMap      = new Dictionary<uint, List<CardInfo>>();
            modelList.ForEach(model => {
                var cardInfo = CardInfo.Create(model.CardId);
                if (!_cardIdToNumMap.ContainsKey(cardInfo.ID)) {
                    _cardIdToNumMap[cardInfo.ID] = 0;
                }
                // Records repeating a card id add up, so records with Num 2 and Num 1 give a count
                // of 3.
                _cardIdToNumMap[cardInfo.ID] += model.Num;
                if (!_cardIdToCardInfoMap.ContainsKey(cardInfo.ID)) {
                    _cardIdToCardInfoMap[cardInfo.ID]  = cardInfo;
                }
                if (!_cardStatusIdToCardInfoListMap.ContainsKey(cardInfo.CardStatusId)) {
                    _cardStatusIdToCardInfoListMap[cardInfo.CardStatusId] = new List<CardInfo>();
                }
                // One entry per copy makes the list's Count equal the copies owned across every
                // card id that shares this status id.
                _cardStatusIdToCardInfoListMap[cardInfo.CardStatusId].AddRange(
                    Enumerable.Repeat(cardInfo, model.Num).ToList()
                );
            });
        }

        public bool IsNew(uint cardId) {
            return !_cardIdToNumMap.ContainsKey(cardId);
        }

        public int GetCardNumByCardId(uint cardId) {
            if (IsNew(cardId)) {
                return 0;
            }
            return _cardIdToNumMap[cardId];
        }

        public int GetCardNumByCardStatusId(uint cardStatusId) {
            if (!_cardStatusIdToCardInfoListMap.ContainsKey(cardStatusId)) {
                return 0;
            }
            return _cardStatusIdToCardInfoListMap[cardStatusId].Count;
        }

        public List<CardInfo> GetCardInfoList() {
            return _cardIdToCardInfoMap.Values.ToList();
        }

        public List<CardInfo> GetPossessionCardInfoList() {
            // Ids whose summed count is zero stay in the maps but are filtered out here.
            return _cardIdToCardInfoMap.Values.Where(cardInfo => GetCardNumByCardId(cardInfo.ID) > 0).ToList();
        }

        public List<CardInfo> GetBulkSellTargetCardInfoList() {
            // Yields one entry per copy above MaxNumInDeck for craftable cards; 5 copies with a
            // max of 3 give two entries.
            return GetCardInfoList().Where(cardInfo => cardInfo.IsCraftable && GetCardNumByCardId(cardInfo.ID) > cardInfo.MaxNumInDeck).SelectMany(cardInfo => Enumerable.Repeat(cardInfo, GetCardNumByCardId(cardInfo.ID) - cardInfo.MaxNumInDeck)).ToList();
        }

        public List<CardInfo> GetCardInfoListByCardStatusIdList(List<uint> cardStatusIdList, bool isPriorToGolden = true) {
            // A status id listed twice asks for two copies.
            var cardStatusIdToNumMap = new Dictionary<uint, int>();
            cardStatusIdList.ForEach(cardStatusId => {
                if (!cardStatusIdToNumMap.ContainsKey(cardStatusId)) {
                    cardStatusIdToNumMap[cardStatusId] = 0;
                }
                cardStatusIdToNumMap[cardStatusId]++;
            });
            var resultCardInfoList = new List<CardInfo>();
            // Requested status ids the user owns none of contribute nothing.
            cardStatusIdToNumMap.Keys.Where(cardStatusId => _cardStatusIdToCardInfoListMap.ContainsKey(cardStatusId)).ToList().ForEach(cardStatusId => {
                // Ordering by IsGolden == isPriorToGolden puts matching cards first, since true
                // sorts above false when descending. Take then returns at most the requested
                // number, or fewer if fewer copies are owned.
                var cardInfoList = _cardStatusIdToCardInfoListMap[cardStatusId].OrderByDescending(cardInfo => cardInfo.IsGolden == isPriorToGolden).Take(cardStatusIdToNumMap[cardStatusId]).ToList();
                resultCardInfoList.AddRange(cardInfoList);
            });
            return resultCardInfoList;
        }
    }
}
