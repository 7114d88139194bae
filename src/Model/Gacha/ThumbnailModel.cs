/*
 * Reward entries shown as gacha result thumbnails, each with a display name and a new flag, and
 * with the route always set to Gacha. Item names from reward data are mapped to reward types, and
 * card rewards are built with an amount of one and marked not received.
 */
using Mana.Model.Reward;
using System;

namespace Mana.Model.Gacha
{
    public class ThumbnailModel : RewardModel
    {
        public string Name { get; private set; }
        public bool IsNew { get; private set; }

        /// <summary>
        /// Copies type, ID, amount and received flag from an existing reward, but the route is
        /// replaced by Gacha.
        /// </summary>
        public ThumbnailModel(RewardModel model, string name, bool isNew) : this(model.Type, model.RewardId, model.RewardNum, model.IsReceived, name, isNew)
        { }

        public ThumbnailModel(RewardType type, uint id, int num, bool isRecieved, string name, bool isNew)
            : base(type, id, num, RewardRouteType.Gacha, isRecieved)
        {
            Name = name;
            IsNew = isNew;
        }

        public static ThumbnailModel CreateCardReward(uint cardId, string name, bool isNew)
        {
            return new ThumbnailModel(RewardType.Card, cardId, 1, false, name, isNew);
        }

        /// <summary>
        /// Matching is exact and case-sensitive; a null or unmatched name falls to the default
        /// branch and throws.
        /// </summary>
        public static RewardType GetRewardType(string itemName)
        {
            switch (itemName)
            {
                case "CardMaster":
                    return RewardType.Card;

                case "COMMON_ITEM_DUST":
                    return RewardType.Dust;

                case "COMMON_ITEM_GEM":
                    return RewardType.Gem;

                case "COMMON_ITEM_COIN":
                    return RewardType.Coin;

                case "GachaHallMaster":
                    return RewardType.Ticket;

                // ガチャ報酬に未知の商品が出たら開発の不備
                default:
                    throw new Exception("invalid item type : " + itemName);
            }
        }
    }
}
