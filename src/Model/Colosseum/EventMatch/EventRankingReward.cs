/*
 * Holds one event ranking reward tier, which is a band of finishing orders with its cards and
 * items. It converts itself into the shared RankingReward model, using the order range as the
 * title.
 */
using System;

namespace Mana.Model.Colosseum.EventMatch 
{
    using System.Collections.Generic;
	using Framework.GameComponent;
	using Mana.Model.Card;

	public class EventRankingReward
    {
        /// <summary>
        /// Copies the card array element by element into a new list, but stores the item list as
        /// the same reference the caller passed in.
        /// </summary>
        public EventRankingReward(uint id, int minOrder, int maxOrder, CardInfo[] cardInfos, List<RankingReward.RewardItemModel> rewardItemList)
        {
            Id = id;
            MinOrder = minOrder;
            MaxOrder = maxOrder;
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
        public List<CardInfo> RewardCardList { get; private set; }
        public List<RankingReward.RewardItemModel> RewardItemList { get; private set; }

        public RankingReward ToRankingReward()
        {
            // MinOrder 1 and MaxOrder 10 give the title "1-10".
            var title = String.Concat((object)MinOrder, (object)"-", (object)MaxOrder);
            // The suffix text is fetched from the localization singleton on every conversion, not
            // cached.
            var suffix = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_RANKING_SUFFIX");
            return new RankingReward(Id, title, RewardCardList, RewardItemList, suffix);
        }
    }
}
