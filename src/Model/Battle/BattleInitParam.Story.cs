using Mana.Model.MasterData;
using Mana.Model.Story;
using System.Collections.Generic;

namespace Mana.Model.Battle
{
    /// <summary>
    /// The part of BattleInitParam that names the story stage of a story battle. It stays out of
    /// the build until Model/Story/StoryStage compiles (see src/Mana.csproj).
    /// </summary>
    public partial class BattleInitParam
    {
        public StoryStage StoryStage { get; private set; }

        /// <summary>
        /// The generator is seeded with seedNumber, so the same seed and inputs give the same
        /// sequence of draws. The seed is also kept in SeedNumber.
        /// </summary>
        public static BattleInitParam CreateBattleInitParam(BattleUser userA, BattleUser userB, Side attackingSide, BattleType battleType, int seedNumber, string battleName, string battleSubName, uint backgroundId, string bgmName, AILogicType aiLogicType, uint aiLogicId, CpuBattleModel cpuBattleModel, StoryStage storyStage, List<InitPlacementModel> initPlacementList, bool forceCPUMode, int selfWinNum, int selfLoseNum, int opponentWinNum = 0, int opponentLoseNum = 0)
        {
            var battleInitParam = new BattleInitParam(userA, userB, attackingSide, battleType, new System.Random(seedNumber));
            battleInitParam.BattleName = battleName;
            battleInitParam.BattleSubName = battleSubName;
            battleInitParam.BackgroundId = backgroundId;
            battleInitParam.BgmName = bgmName;
            battleInitParam.StoryStage = storyStage;
            battleInitParam.InitPlacementList = initPlacementList;
            battleInitParam.ForceCPUMode = forceCPUMode;
            battleInitParam.SelfWinNum = selfWinNum;
            battleInitParam.SelfLoseNum = selfLoseNum;
            battleInitParam.OpponentWinNum = opponentWinNum;
            battleInitParam.OpponentLoseNum = opponentLoseNum;

            // These defaults apply only when cpuBattleModel is null; a non-null model overwrites
            // every one of them.
            battleInitParam.IsSelfDeckShuffle = true;
            battleInitParam.IsOpponentDeckShuffle = true;
            battleInitParam.HasTimeLimit = true;
            battleInitParam.HasMulligan = true;
            battleInitParam.HasMenu = true;
            battleInitParam.HasGuardianChat = true;

            battleInitParam.AILogicType = aiLogicType;
            battleInitParam.AILogicId = aiLogicId;

            battleInitParam.SeedNumber = seedNumber;

            // With a CPU model, its AI logic type and id replace the aiLogicType and aiLogicId
            // arguments.
            if (cpuBattleModel != null)
            {
                battleInitParam.IsSelfDeckShuffle = cpuBattleModel.IsPlayerDeckShuffle;
                battleInitParam.IsOpponentDeckShuffle = cpuBattleModel.IsEnemyDeckShuffle;
                battleInitParam.HasTimeLimit = cpuBattleModel.HasTimeLimit;
                battleInitParam.HasMulligan = cpuBattleModel.HasMulligan;
                battleInitParam.HasMenu = cpuBattleModel.HasMenu;
                battleInitParam.HasGuardianChat = cpuBattleModel.HasGuardianChat;

                battleInitParam.AILogicType = cpuBattleModel.AILogicType;
                battleInitParam.AILogicId = cpuBattleModel.AILogicId;
            }

            return battleInitParam;
        }

        /// <summary>
        /// The tutorial setters may be called after construction; until then the values stay false,
        /// zero or null.
        /// </summary>
    }
}
