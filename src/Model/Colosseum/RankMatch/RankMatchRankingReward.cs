/*
 * Describes a rank match reward tier tied to a rank and, for the S rank, to a band of ranking
 * orders. It decides whether a user qualifies for the tier and converts itself into the shared
 * RankingReward model.
 */
using Mana.Model.Reward;

namespace Mana.Model.Colosseum.RankMatch
{
    using System.Collections.Generic;
    using Framework.GameComponent;
    using Mana.Model.Card;
    using Mana.Model.MasterData;

    public class RankMatchRankingReward
    {
        public RankMatchRankingReward(uint id, int minOrder, int maxOrder, RankModel rankModel, CardInfo[] cardInfos, List<RankingReward.RewardItemModel> rewardItemList)
        {
            Id = id;
            MinOrder = minOrder;
            MaxOrder = maxOrder;
            RankId = (int)rankModel.ID;
            RankName = rankModel.RankName;
            RewardCardList = new List<CardInfo>();
            for (int i = 0; i < cardInfos.Length; i++)
            {
                RewardCardList.Add(cardInfos[i]);
            }
            RewardItemList = rewardItemList;
        }

        public uint Id { get; private set; }
        public int MinOrder { get; private set; }
        public int MaxOrder { get; private set; }
        public int RankId { get; private set; }
        public string RankName { get; private set; }
        public List<CardInfo> RewardCardList { get; private set; }
        public List<RankingReward.RewardItemModel> RewardItemList { get; private set; }

        /// <summary>
        /// Rank ids grow as ranks fall (S is 101, G is 115), so rankId &lt;= RankId means the user
        /// is at this tier's rank or higher. S rank tiers also check the order band, where a
        /// MaxOrder of 0 means open-ended and an order of 0 always matches an open-ended tier. For
        /// example, tier 11-50 matches order 30 but not 60, while tier 51-0 matches 60.
        /// </summary>
        public bool IsTargetRankMatchReward(uint rankId, uint currentRankingOrder)
        {
            if (RankId == Config.SRANK_ID)
            {
                if (rankId <= RankId && currentRankingOrder == 0 && MaxOrder == 0)
                {
                    return true;
                }
                return rankId <= RankId && MinOrder <= currentRankingOrder && (currentRankingOrder <= MaxOrder || MaxOrder == 0);
            }
            return rankId <= RankId;
        }

        public RankingReward ToRankingReward()
        {
            var title = RankName;
            var suffix = string.Empty;
            if (RankId == Config.SRANK_ID)
            {
                // S tiers append the band: rank name "S" with orders 1 and 100 gives "S 1-100",
                // and with MaxOrder 0 the title ends at the dash, as in "S 101-".
                title += " " + MinOrder.ToString() + "-";
                suffix = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_RANKING_SUFFIX");
                if (MaxOrder != 0)
                {
                    title += MaxOrder.ToString();
                }
            }
            // Non-S tiers keep the bare rank name as the title and an empty suffix.
            return new RankingReward(Id, title, RewardCardList, RewardItemList, suffix, (uint)RankId);
        }
    }
}
