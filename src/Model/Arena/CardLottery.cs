/*
 * Builds a weighted card draw for arena picks. Each card starts from its listed pick weight, or a
 * default when it has none. The weight is then multiplied through the spell, cost and expansion
 * adjusters before the card enters a relative-weight LottableList. By default Lot zeroes the drawn
 * card's weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Domain.Collections.Generic;
using MIDEFEN.Domain.Collections.Generic.Lot;
using Mana.Model.Card;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Model.Arena
{
    public class CardLottery
    {
        private List<CardInfo> _cardInfolList;
        private List<ArenaPickCardWeightModel> _arenaPickCardWeightModelList;

        private LottableList<CardInfo, RelativeLot> _lottableList;

        /// <summary>
        /// Fallback weight for cards that have no entry in the pick weight list.
        /// </summary>
        private static readonly float _DEFAULT_WEIGHT = 1000;

        public CardLottery(List<CardInfo> cardInfoList, List<ArenaPickCardWeightModel> arenaPickCardWeightModelList, SpellRatioAdjuster spellRatioAdjuster, CostRatioAdjuster costRatioAdjuster, ExpansionRatioAdjuster expansionRatioAdjuster)
        {
            _cardInfolList = cardInfoList;
            _arenaPickCardWeightModelList = arenaPickCardWeightModelList;

            // ToDictionary throws if either source list holds the same ID twice.
            Dictionary<uint, CardInfo> cardIdToCardInfoMap = cardInfoList.ToDictionary(cardInfo => cardInfo.ID, cardInfo => cardInfo);
            Dictionary<uint, uint> cardIdToWeightMap = arenaPickCardWeightModelList.ToDictionary(model => model.ID, model => model.Weight);

            _lottableList = new LottableList<CardInfo, RelativeLot>();
            cardInfoList.ForEach(cardInfo => {
                var weight = cardIdToWeightMap.ContainsKey(cardInfo.ID) ? cardIdToWeightMap[cardInfo.ID] : _DEFAULT_WEIGHT;
                // Each adjuster multiplies, so their order does not change the result. For
                // example, a spell with the default 1000, a spell ratio of 0.5 and a cost ratio of
                // 2 ends at 1000.
                weight = spellRatioAdjuster.Adjust(weight, cardInfo.IsSorcery());
                weight = costRatioAdjuster.Adjust(weight, cardInfo.Cost);
                weight = expansionRatioAdjuster.Adjust(weight, cardInfo.ExpansionId);
                _lottableList.Add(cardInfo, weight);
            });
        }

        public CardInfo Lot(bool removeLotted = true)
        {
            CardInfo cardInfo = _lottableList.Lot();
            if (removeLotted)
            {
                _lottableList.Replace(cardInfo, 0);
            }

            return cardInfo;
        }
    }
}
