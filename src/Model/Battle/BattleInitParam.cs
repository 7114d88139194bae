using Mana.Model.MasterData;
using System;
using System.Collections.Generic;

namespace Mana.Model.Battle
{
    public partial class BattleInitParam
    {
        public Side AttackingSide { get; private set; }

        public System.Random InternalRandom { get; private set; }

        public bool IsSelfDeckShuffle { get; private set; }
        public bool IsOpponentDeckShuffle { get; private set; }

        public BattleType Type { get; private set; }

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
        /// Private, so every instance comes from one of the static factories. When no generator is
        /// passed, an unseeded one is made, so the battle cannot be replayed.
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
        /// Only the users and attacking side are set. The shuffle, time limit, mulligan, menu and
        /// chat flags stay false, the lists stay null and the type is StoryBattle.
        /// </summary>
        public static BattleInitParam CreateSimpleBattleInitParam(BattleUser userA, BattleUser userB, Side attackingSide)
        {
            return new BattleInitParam(userA, userB, attackingSide);
        }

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
