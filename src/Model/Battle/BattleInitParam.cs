/*
 * Carries every setting a battle starts from: the two users, the side that attacks first, the
 * random source, deck shuffle and UI feature flags, AI selection, story and tutorial data, and
 * win/loss counts. The constructor is private, so instances come only from the two static
 * factories. Properties are filled there or by the Set methods, and other code can only read them.
 * CreateBattleInitParam seeds the random source so the same seed gives the same sequence, and it
 * lets a CPU battle model override its default flags and AI choice.
 */
using Mana.Model.MasterData;
using Mana.Model.Story;
using System;
using System.Collections.Generic;

namespace Mana.Model.Battle
{
    public class BattleInitParam
    {
        public Side AttackingSide { get; private set; }

        public System.Random InternalRandom { get; private set; }

        public bool IsSelfDeckShuffle { get; private set; }
        public bool IsOpponentDeckShuffle { get; private set; }

        public BattleType Type { get; private set; }

        public StoryStage StoryStage { get; private set; }

        public bool ForceCPUMode { get; private set; }

        public uint OptionalEnemyAllianceId { get; private set; }
        public string OptionalEnemyName { get; private set; }

        public uint BackgroundId { get; private set; }

        public string BgmName { get; private set; }

        public string BattleName { get; private set; }
        public string BattleSubName { get; private set; }

        public bool HasTimeLimit { get; private set; }
        public bool HasMulligan { get; private set; }
        public bool HasMenu { get; private set; }
        public bool HasGuardianChat { get; private set; }

        public AILogicType AILogicType { get; private set; }

        public uint AILogicId { get; private set; }

        public bool IsTutorial { get; private set; }

        public int TutorialStep { get; private set; }

        public List<TutorialBattleAnimationModel> TutorialAnimationList { get; private set; }

        public List<CpuManualAIModel> CpuManualAIList { get; private set; }

        public List<InitPlacementModel> InitPlacementList { get; private set; }

        public int SeedNumber { get; private set; }

        public uint EventMatchId { get; private set; }

        public int SelfWinNum { get; private set; }
        public int SelfLoseNum { get; private set; }
        public int OpponentWinNum { get; private set; }
        public int OpponentLoseNum { get; private set; }

        private BattleUser _userA;
        private BattleUser _userB;

        /// <summary>
        /// A null random source is replaced with a new unseeded System.Random, so InternalRandom is
        /// never null after construction.
        /// </summary>
        private BattleInitParam(BattleUser userA, BattleUser userB, Side attackingSide, BattleType battleType = BattleType.StoryBattle, System.Random internalRandom = null)
        {
            _userA = userA;
            _userB = userB;
            this.AttackingSide = attackingSide;
            this.Type = battleType;

            if (internalRandom == null)
            {
                internalRandom = new System.Random();
            }
            this.InternalRandom = internalRandom;
        }

        /// <summary>
        /// Minimal setup: story battle type, an unseeded random source, every bool flag false,
        /// SeedNumber 0, and the lists and strings null. The setters are private, so shuffling,
        /// mulligan or a time limit can only be enabled through CreateBattleInitParam.
        /// </summary>
        public static BattleInitParam CreateSimpleBattleInitParam(BattleUser userA, BattleUser userB, Side attackingSide)
        {
            return new BattleInitParam(userA, userB, attackingSide);
        }

        public static BattleInitParam CreateBattleInitParam(BattleUser userA, BattleUser userB, Side attackingSide, BattleType battleType, int seedNumber, string battleName, string battleSubName, uint backgroundId, string bgmName, AILogicType aiLogicType, uint aiLogicId, CpuBattleModel cpuBattleModel, StoryStage storyStage, List<InitPlacementModel> initPlacementList, bool forceCPUMode, int selfWinNum, int selfLoseNum, int opponentWinNum = 0, int opponentLoseNum = 0)
        {
            // The Random is built from seedNumber, and SeedNumber stores the same value, so two
            // params made with the same seed draw identical random sequences.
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

            // These are the defaults when no CPU model is given: both decks shuffle, and time
            // limit, mulligan, menu and guardian chat are all on.
            battleInitParam.IsSelfDeckShuffle = true;
            battleInitParam.IsOpponentDeckShuffle = true;
            battleInitParam.HasTimeLimit = true;
            battleInitParam.HasMulligan = true;
            battleInitParam.HasMenu = true;
            battleInitParam.HasGuardianChat = true;

            battleInitParam.AILogicType = aiLogicType;
            battleInitParam.AILogicId = aiLogicId;

            battleInitParam.SeedNumber = seedNumber;

            // A CPU battle model replaces all six flags and both AI settings. The aiLogicType and
            // aiLogicId arguments therefore only take effect when cpuBattleModel is null.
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
        /// Tutorial, animation, manual AI and event match data are set after creation. Until these
        /// setters run, IsTutorial is false, TutorialStep and EventMatchId are 0, and the lists are
        /// null.
        /// </summary>
        public void SetTutorialStepData(bool isTutorial, int tutorialStep)
        {
            this.IsTutorial = isTutorial;
            this.TutorialStep = tutorialStep;
        }

        public void SetTutorialAnimationList(List<TutorialBattleAnimationModel> tutorialAnimationList)
        {
            this.TutorialAnimationList = tutorialAnimationList;
        }

        public void SetCpuManualAIList(List<CpuManualAIModel> cpuManualAIList)
        {
            this.CpuManualAIList = cpuManualAIList;
        }

        public void SetEventMatchId(uint eventMatchId)
        {
            this.EventMatchId = eventMatchId;
        }

        /// <summary>
        /// Users are returned exactly as passed to the factory. This class does not decide which
        /// one is self or opponent.
        /// </summary>
        public BattleUser GetUserA()
        {
            return _userA;
        }

        public BattleUser GetUserB()
        {
            return _userB;
        }
    }
}
