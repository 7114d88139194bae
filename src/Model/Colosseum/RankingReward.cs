/*
 * Shared model for a ranking reward tier, built by the event and rank match tier classes. It turns
 * its card and item lists into RewardModel entries, all with the PvP route.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Reward;

namespace Mana.Model.Colosseum
{
    public class RankingReward
    {
        /// <summary>
        /// In one item entry, type is a RewardType value, or a ticket item id when it is at or
        /// above Config.TICKET_ITEM_THRESHOLD; itemId is read only for nameplate rewards.
        /// </summary>
        public class RewardItemModel
        {
            public uint type;
            public uint num;
            public uint itemId;

            public RewardItemModel(uint type_, uint num_, uint itemId_ = 0)
            {
                type = type_;
                num = num_;
                itemId = itemId_;
            }
        }

        /// <summary>
        /// Both lists are stored by reference, so later changes made by the caller show up here.
        /// </summary>
        public RankingReward(uint id, string title, List<CardInfo> cardInfos, List<RewardItemModel> rewardItemList, string suffixText = "", uint rankId = 0)
        {
            RewardId = id;
            Title = title;
            SuffixText = suffixText;
            RankId = rankId;
            RewardCardList = cardInfos;
            RewardItemList = rewardItemList;
        }
        public uint RewardId { get; private set; }
        public string Title { get; private set; }
        public string SuffixText { get; private set; }
        public uint RankId { get; private set; }
        public List<CardInfo> RewardCardList { get; private set; }
        public List<RewardItemModel> RewardItemList { get; private set; }

        /// <summary>
        /// Cards come first, one entry per card with quantity 1, followed by items in list order.
        /// </summary>
        public List<RewardModel> GetRewardModelList()
        {
            var rewardModelList = new List<RewardModel>();

            for (int i = 0; i < RewardCardList.Count; i++)
            {
                rewardModelList.Add(new RewardModel(RewardType.Card, RewardCardList[i].ID, 1, RewardRouteType.PvP));
            }

            for (int i = 0; i < RewardItemList.Count; i++)
            {
                RewardModel rewardModel;
                var rewardItemModel = RewardItemList[i];
                switch (rewardItemModel.type)
                {
                    case (uint)RewardType.SheerArmorCard:
                        // Card types are rejected in the item list: the assertion fails and the
                        // entry is set to null before the IsNotNull check below.
                        MANA_ASSERT.Fail(Config.ErrorCode.UNEXPECTED_VALUE, "item columns cannot contain card.");
                        rewardModel = null;
                        break;
                    case (uint)RewardType.Nameplate:
                        rewardModel = RewardModel.CreateTitleReward(rewardItemModel.itemId, RewardRouteType.PvP);
                        break;
                    default:
                        // Type 20005 with num 2 becomes a ticket reward for item 20005 with count
                        // 2, while type 1 with num 2 becomes a plain RewardType reward with id
                        // argument 0 and count 2.
                        if (rewardItemModel.type >= Config.TICKET_ITEM_THRESHOLD)
                        {
                            //チケットのtypeはget_item_master_dataのitem_idとしての指定になっているので、引数に後者を用いる
                            rewardModel = RewardModel.CreateTicketReward(rewardItemModel.type, RewardRouteType.PvP, (int)rewardItemModel.num);
                        }
                        else
                        {
                            rewardModel = new RewardModel((RewardType)rewardItemModel.type, 0, (int)rewardItemModel.num, RewardRouteType.PvP);
                        }
                        break;
                }
                MANA_ASSERT.IsNotNull(rewardModel);
                rewardModelList.Add(rewardModel);
            }

            return rewardModelList;
        }
    }
}
