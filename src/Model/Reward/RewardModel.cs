/*
 * Builds the single reward record used to show and grant rewards, such as gems, dust, coins, arena
 * chips, tickets, cards, guardians, titles, world unlocks and free-form descriptions. Each static
 * factory fixes the RewardType and fills RewardId and RewardNum in its own way, so callers should
 * use a factory rather than the constructor. Only CreateWorldReward and CreateDescriptionReward
 * set the extra display fields, through object initializers. GetRewardType turns an item-name
 * string into a RewardType, and ToString dumps every field for logging.
 */
using System;
using System.Collections.Generic;
using Mana.Dao.MutableDao;
using Mana.GameComponent;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using UnityEngine;

namespace Mana.Model.Reward
{
    /// <summary>
    /// Immutable from outside once built: every property has a private setter, so only the
    /// constructor, the factories' object initializers and nothing else can change a value.
    /// </summary>
    public class RewardModel
    {
        private static Dictionary<string, int> _itemMasterIdCache;

        /// <summary>
        /// When a caller leaves out the route it becomes RewardRouteType.Unknown, and when it
        /// leaves out isReceived the reward counts as not yet received. RewardImageId, Text1, Text2
        /// and Sprite1 stay at their defaults unless a factory sets them.
        /// </summary>
        public RewardModel(RewardType type, uint id, int num, RewardRouteType rewardRouteType = RewardRouteType.Unknown, bool isReceived = false)
        {
            Type = type;
            RewardId = id;
            RewardNum = num;
            RewardRouteType = rewardRouteType;
            IsReceived = isReceived;
        }

        /// <summary>
        /// 報酬種類
        /// </summary>
        public RewardType Type { get; private set; }
    
        /// <summary>
        /// 報酬ID
        /// </summary>
        public uint RewardId { get; private set; }
    
        /// <summary>
        /// 報酬個数
        /// </summary>
        public int RewardNum { get; private set; }
    
        /// <summary>
        /// 受け取り済みか
        /// </summary>
        public bool IsReceived { get; private set; }
    
        /// <summary>
        /// 報酬受取経路
        /// </summary>
        public RewardRouteType RewardRouteType { get; private set; }
    
        /// <summary>
        /// イメージ0のID。現状ストーリーのワールド解放報酬用
        /// </summary>
        public uint RewardImageId { get; private set; }

        /// <summary>
        /// テキスト1(汎用テキストに表示するため)
        /// </summary>
        public string Text1 { get; private set; }

        /// <summary>
        /// テキスト2(汎用テキストに表示するため)
        /// </summary>
        public string Text2 { get; private set; }

        /// <summary>
        /// Image shown with a description reward; CreateDescriptionReward is the only code here
        /// that sets it, so it is null on every other reward.
        /// </summary>
        public Sprite Sprite1 { get; private set; }

        /// <summary>
        /// ジェム報酬を作る
        /// </summary>
        /// <param name="achievementId"></param>
        /// <param name="achievementNum"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateGemReward(uint achievementId, int achievementNum, RewardRouteType rewardRouteType, bool isReceived)
        {
            // RewardId carries the achievement id, not a gem item id, and RewardNum carries the
            // achievement's count. This is the only factory that forwards a received flag; every
            // other one leaves IsReceived false.
            return new RewardModel(RewardType.Gem, achievementId, achievementNum, rewardRouteType, isReceived);
        }

        /// <summary>
        /// ダスト報酬を作る
        /// </summary>
        /// <param name="num"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateDustReward(int num, RewardRouteType rewardRouteType)
        {
            // Amount-only currencies use RewardId 0; the quantity in RewardNum is the only
            // meaningful value. CreateCoinReward and CreateArenaChipReward follow the same
            // pattern.
            return new RewardModel(RewardType.Dust, 0, num, rewardRouteType);
        }

        /// <summary>
        /// コイン報酬を作る
        /// </summary>
        /// <param name="num"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateCoinReward(int num, RewardRouteType rewardRouteType)
        {
            return new RewardModel(RewardType.Coin, 0, num, rewardRouteType);
        }

        /// <summary>
        /// アリーナチップ報酬を作る
        /// </summary>
        /// <param name="num"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateArenaChipReward(int num, RewardRouteType rewardRouteType)
        {
            return new RewardModel(RewardType.ArenaChip, 0, num, rewardRouteType);
        }

        /// <summary>
        /// チケット報酬を作る
        /// </summary>
        /// <param name="ticketId"></param>
        /// <param name="rewardRouteType"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static RewardModel CreateTicketReward(uint ticketId, RewardRouteType rewardRouteType, int num = 1)
        {
            // Quantity defaults to 1 when the caller gives none, and the same holds for
            // CreateCardReward.
            return new RewardModel(RewardType.Ticket, ticketId, num, rewardRouteType);
        }

        /// <summary>
        /// カード報酬を作る
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="rewardRouteType"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public static RewardModel CreateCardReward(uint cardId, RewardRouteType rewardRouteType, int num = 1)
        {
            return new RewardModel(RewardType.Card, cardId, num, rewardRouteType);
        }

        /// <summary>
        /// ガーディアン報酬を作る
        /// </summary>
        /// <param name="guardianId"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateGuardianReward(uint guardianId, RewardRouteType rewardRouteType)
        {
            // Guardians and titles are always granted one at a time, so RewardNum is fixed at 1
            // whatever the caller needs.
            return new RewardModel(RewardType.Guardian, guardianId, 1, rewardRouteType);
        }

        /// <summary>
        /// 称号報酬を作る
        /// </summary>
        /// <param name="titleId"></param>
        /// <param name="rewardRouteType"></param>
        /// <returns></returns>
        public static RewardModel CreateTitleReward(uint titleId, RewardRouteType rewardRouteType)
        {
            return new RewardModel(RewardType.Title, titleId, 1, rewardRouteType);
        }

        /// <summary>
        /// ワールド解放報酬を作る
        /// </summary>
        /// <param name="worldId"></param>
        /// <param name="imageId"></param>
        /// <returns></returns>
        public static RewardModel CreateWorldReward(uint worldId, uint imageId)
        {
            // A world unlock has no route argument, so it keeps RewardRouteType.Unknown. The
            // initializer sets RewardImageId after the constructor runs, which the private setter
            // allows because the code is inside the class.
            return new RewardModel(RewardType.World, worldId, 1)
            {
                RewardImageId = imageId
            };
        }

        /// <summary>
        /// 説明報酬を作る
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="descriptionText"></param>
        /// <param name="contentSprite"></param>
        /// <returns></returns>
        public static RewardModel CreateDescriptionReward(string titleText, string descriptionText, Sprite contentSprite)
        {
            // A description reward has id 0 and count 0; all it carries is the title text, the
            // body text and the sprite for display.
            return new RewardModel(RewardType.Description, 0u, 0)
            {
                Text1 = titleText,
                Text2 = descriptionText,
                Sprite1 = contentSprite
            };
        }

        //報酬タイプ取得
        public static RewardType GetRewardType(string itemName)
        {
            // Matching is exact and case-sensitive on the seven names listed; for example,
            // "COMMON_ITEM_COIN" gives RewardType.Coin. Guardian, World and Description have no
            // name here. Any other string, including null, falls to default and throws.
            switch (itemName)
            {
                case "CardMaster":
                    return RewardType.Card;
                case "TitleMaster":
                    return RewardType.Title;
                case "COMMON_ITEM_DUST":
                    return RewardType.Dust;
                case "COMMON_ITEM_COIN":
                    return RewardType.Coin;
                case "COMMON_ITEM_ARENA_CHIP":
                    return RewardType.ArenaChip;
                case "GachaHallMaster":
                    return RewardType.Ticket;
                case "COMMON_ITEM_GEM":
                    return RewardType.Gem;
                default:
                    throw new Exception("invalid item type : " + itemName);
            }
        }

        public override string ToString()
        {
            // string.Format writes a null Text1, Text2 or Sprite1 as an empty segment, so a blank
            // value after "=" means the field was never set.
            return string.Format("[RewardModel: Type={0}, RewardId={1}, RewardNum={2}, IsReceived={3}, RewardRouteType={4}, RewardImageId={5}, Text1={6}, Text2={7}, Sprite1={8}]", Type, RewardId, RewardNum, IsReceived, RewardRouteType, RewardImageId, Text1, Text2, Sprite1);
        }
    }
}
