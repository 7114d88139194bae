/*
 * Bundles what one story stage needs for display and battle: stage master data, CPU model, enemy
 * guardian, the player's progress on it, preset card placements, plus world and episode models and
 * achievement data set after construction. IsNew and IsCleared read the progress record.
 * CreateFirstRewardList turns the stage's two reward slots into RewardModel objects through the
 * RewardModel factories; gem rewards take their count and received flag from the achievement.
 * SetAchievement must be called first, or gem rewards show 0 and not received.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using Mana.Library;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Story
{
    public class StoryStage
    {
        /// <summary>
        /// WorldModel, EpisodeModel, IsLast and the achievement are not set here; they stay null or
        /// false until SetWorldEpisode, SetLast and SetAchievement are called.
        /// </summary>
        public StoryStage(StoryStageModel stageModel, CpuBattleModel cpuBattleModel, UserStoryProgressModel stageProgress, GuardianModel enemyGuardianModel, List<InitPlacementModel> initPlacementList)
        {
            this.StageModel = stageModel;
            this.CpuBattleModel = cpuBattleModel;
            this.EnemyGuardianModel = enemyGuardianModel;
            this.StageProgress = stageProgress;
            this.InitPlacementList = initPlacementList;
        }
        
        /// <summary>
        /// ステージモデル
        /// </summary>
        public StoryStageModel StageModel { get; private set; }
        
        /// <summary>
        /// cpuとの対戦用モデル
        /// </summary>
        public CpuBattleModel CpuBattleModel { get; private set; }
        
        /// <summary>
        /// 対戦用相手のガーディアンのマスターデータ
        /// </summary>
        public GuardianModel EnemyGuardianModel { get; private set; }
        
        /// <summary>
        /// ワールドモデル
        /// </summary>
        public StoryWorldModel WorldModel { get; private set; }
        
        /// <summary>
        /// エピソードモデル
        /// </summary>
        public StoryEpisodeModel EpisodeModel { get; private set; }
        
        /// <summary>
        /// 進捗状況
        /// </summary>
        public UserStoryProgressModel StageProgress { get; private set; }
        
        /// <summary>
        /// 最終ステージか
        /// </summary>
        public bool IsLast { get; private set; }

        /// <summary>
        /// ステージ設定に置かれているカードリスト
        /// </summary>
        public List<InitPlacementModel> InitPlacementList { get; private set; }


        /// <summary>
        /// 実績報酬等をセットする
        /// </summary>
        /// <param name="achievement"></param>
        public void SetAchievement(AchievementPrize achievement)
        {
            // Replaces any earlier achievement; the gem reward count and received state come from
            // this object.
            this._achievement = achievement;
        }
        
        /// <summary>
        /// 階層モデルをセットする
        /// </summary>
        /// <param name="worldModel"></param>
        /// <param name="episodeModel"></param>
        public void SetWorldEpisode(StoryWorldModel worldModel, StoryEpisodeModel episodeModel)
        {
            // Sets both models together; they are not checked against the stage.
            WorldModel = worldModel;
            EpisodeModel = episodeModel;
        }

        /// <summary>
        /// 実績報酬の数を返す
        /// </summary>
        /// <returns></returns>
        public int GetAchievementItemNum()
        {
            if (_achievement != null)
            {
                // Only the first prize item counts. For example, items with counts [50, 10] give
                // 50, and no achievement or an empty list gives 0.
                var item = _achievement.ItemList.FirstOrDefault();
                if (item != null)
                {
                    return item.Count;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// このステージの実績報酬が既に受け取り済みかどうかを返す
        /// サーバー受け取り直後は、サーバーから受け取り報酬リストを送ってこないので、クライアントで状態持たなければならない
        /// そのためのメソッド
        /// </summary>
        /// <returns></returns>
        public bool IsAchievementReceived()
        {
            // With no achievement set, it returns false, so rewards show as not yet received.
            if (_achievement != null)
            {
                return _achievement.IsReceived;
            }
            return false;
        }

        /// <summary>
        /// 最終ステージか設定する
        /// </summary>
        /// <param name="isLast"></param>
        public void SetLast(bool isLast)
        {
            IsLast = isLast;
        }
        
        /// <summary>
        /// その階層が新規階層かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsNew()
        {
            // A stage with no progress record counts as new; a stage in any state other than New
            // or Cleared is neither new nor cleared.
            return (StageProgress == null || StageProgress.Progress == StoryProgress.New);
        }
        
        /// <summary>
        /// 完了済みの階層か
        /// </summary>
        /// <returns></returns>
        public bool IsCleared()
        {
            return (StageProgress != null && StageProgress.Progress == StoryProgress.Cleared);
        }
        
        /// <summary>
        /// 初回報酬データを作る
        /// </summary>
        public List<RewardModel> CreateFirstRewardList()
        {
            // Slot 1 comes before slot 2. A slot with no reward is skipped, so the list has zero,
            // one or two entries.
            List<RewardModel> rewardList = new List<RewardModel>();
            RewardModel reward1 = _CreateRewardModel(StageModel.RewardType1, StageModel.RewardNum1, StageModel.RewardItemId1);
            if (reward1 != null)
            {
                rewardList.Add(reward1);
            }
            RewardModel reward2 = _CreateRewardModel(StageModel.RewardType2, StageModel.RewardNum2, StageModel.RewardItemId2);
            if (reward2 != null)
            {
                rewardList.Add(reward2);
            }
            return rewardList;
        }
        
        /// <summary>
        /// 初回報酬モデルを作る
        /// </summary>
        /// <param name="rewardType"></param>
        /// <param name="rewardNum"></param>
        /// <param name="rewardItemId"></param>
        private RewardModel _CreateRewardModel(StoryRewardType rewardType, int rewardNum, uint rewardItemId)
        {
            // Amount types (Dust, Coin, ArenaChip) need a non-zero count, and id types (Gem, Card,
            // Ticket) need a non-zero item id. For example, Dust with count 0 gives null. Any
            // StoryRewardType not listed also gives null.
            switch (rewardType)
            {
                case StoryRewardType.Gem:
                    if (rewardItemId != 0u)
                    {
                        // The item id is passed as the achievement id, and the count comes from
                        // the achievement, not from rewardNum.
                        return RewardModel.CreateGemReward(rewardItemId, GetAchievementItemNum(), RewardRouteType.StageClear, IsAchievementReceived());
                    }
                    break;
                case StoryRewardType.Dust:
                    if (rewardNum != 0)
                    {
                        return RewardModel.CreateDustReward(rewardNum, RewardRouteType.StageClear);
                    }
                    break;
                case StoryRewardType.Card:
                    if (rewardItemId != 0u)
                    {
                        // rewardNum is not passed on, so a card reward always has quantity 1.
                        return RewardModel.CreateCardReward(rewardItemId, RewardRouteType.StageClear);
                    }
                    break;
                case StoryRewardType.Coin:
                    if (rewardNum != 0)
                    {
                        return RewardModel.CreateCoinReward(rewardNum, RewardRouteType.StageClear);
                    }
                    break;
                case StoryRewardType.ArenaChip:
                    if (rewardNum != 0)
                    {
                        return RewardModel.CreateArenaChipReward(rewardNum, RewardRouteType.StageClear);
                    }
                    break;
                case StoryRewardType.Ticket:
                    if (rewardItemId != 0u)
                    {
                        // The ticket count is rewardNum as given, which may be 0 because only the
                        // item id is checked.
                        return RewardModel.CreateTicketReward(rewardItemId, RewardRouteType.StageClear, rewardNum);
                    }
                    break;
            }
            return null;
        }
        
        /// <summary>
        /// 実績報酬情報
        /// </summary>
        private AchievementPrize _achievement;
    }
}
