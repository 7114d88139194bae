/*
 * Holds a player's state for one mission: status, progress count and the next reset time, together
 * with the mission's master data. Progress, challenge and reward checks first call ResetIfNeed,
 * which returns an open daily mission to Unlocked with zero progress once its reset time has
 * passed. The reset time is kept as "yyyy/MM/dd HH:mm:ss" text and parsed in _resetsAtAsDateTime,
 * and Reset updates both. Most methods read MissionModel, so they need an instance built with the
 * constructor that takes it.
 */
using System;
using System.Collections.Generic;
using Mana.Library;
using Mana.Model.Mission;
using Mana.Model.MasterData;
using Mana.Model.Reward;
using GuardProperty;
using GameComponent = Mana.Framework.GameComponent;
using Conditional = System.Diagnostics.ConditionalAttribute;

namespace Mana.Model.PlayerData {
    public class UserMissionModel
    {
        public UserMissionModel()
        {
        }

        /// <summary>
        /// Leaves MissionModel null and _resetsAtAsDateTime at its default, so the methods below
        /// that read MissionModel cannot be used on such an instance.
        /// </summary>
        public UserMissionModel(uint id, uint missionID, MissionStatus missionStatus, int currentNum, string resetsAt)
        {
            ID = id;
            MissionID = missionID;
            MissionStatus = missionStatus;
            CurrentNum = currentNum;
            ResetsAt = resetsAt;
        }

        public UserMissionModel(uint id, uint missionID, MissionModel missionModel, MissionStatus missionStatus, int currentNum, string resetsAt)
        {
            ID = id;
            MissionID = missionID;
            MissionModel = missionModel;
            MissionStatus = missionStatus;
            CurrentNum = currentNum;
            ResetsAt = resetsAt;
            // Parsed with the same format Reset writes, so the text and the parsed time agree.
            _resetsAtAsDateTime = DateTimeUtil.ParseDate(resetsAt, "yyyy/MM/dd HH:mm:ss");
        }

        public uint ID { get; private set; }

        private GuardUint _MissionID = new GuardUint();
        public uint MissionID {
            get { return _MissionID; }
            private set { _MissionID.Value = value; }
        }

        public MissionStatus MissionStatus { get; private set; }

        private GuardInt _CurrentNum = new GuardInt();
        public int CurrentNum {
            get { return _CurrentNum; }
            private set { _CurrentNum.Value = value; }
        }

        private GuardString _ResetsAt = new GuardString();
        public string ResetsAt {
            get { return _ResetsAt; }
            private set { _ResetsAt.Value = value; }
        }

        public MissionModel MissionModel { get; private set; }

        DateTime _resetsAtAsDateTime;

        /// <summary>
        /// Only open daily missions expire; others keep their progress.
        /// </summary>
        void ResetIfNeed()
        {
            if (!MissionModel.IsOpen)
                return;

            if (!MissionModel.IsDailyMission)
                return;

            if (_resetsAtAsDateTime < Framework.GameComponent.GameSingleton<TimeManager>.Instance.GetCurrentJSTTime())
            {
                Reset();
            }
        }

        void Reset()
        {
            MissionStatus = MissionStatus.Unlocked;
            CurrentNum = 0;

            // The next reset is one day after what DateTimeUtil.StartDateTimeOfUnixTime returns
            // for the current JST time.
            _resetsAtAsDateTime = DateTimeUtil.StartDateTimeOfUnixTime(Framework.GameComponent.GameSingleton<TimeManager>.Instance.GetCurrentJSTTime()).AddDays(1);
            ResetsAt = _resetsAtAsDateTime.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Calls are compiled away unless DEBUG_MENU_ENABLED or DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG_MENU_ENABLED")]
        [Conditional("DEBUG")]
        public void DebugReset()
        {
            Reset();
        }

        /// <summary>
        /// Progress is capped at the condition number: ConditionNum 5 with CurrentNum 4 and num 3
        /// stores 5.
        /// </summary>
        public void AddCurrentNum(int num)
        {
            ResetIfNeed();

            CurrentNum += num;
            if (CurrentNum >= MissionModel.ConditionNum)
            {
                CurrentNum = MissionModel.ConditionNum;
            }
        }

        /// <summary>
        /// Challengeable means open, status Unlocked and the condition number not yet reached.
        /// </summary>
        public bool CanChallenge()
        {
            ResetIfNeed();

            if (!MissionModel.IsOpen)
                return false;

            if (MissionStatus != MissionStatus.Unlocked)
                return false;

            if (IsClear())
                return false;

            return true;
        }

        /// <summary>
        /// Rewards are available once the count is reached and not yet received; status Unlocked is
        /// not required here.
        /// </summary>
        public bool CanReceiveRewards()
        {
            ResetIfNeed();

            if (!MissionModel.IsOpen)
                return false;

            if (!IsClear())
                return false;

            if (MissionStatus == MissionStatus.ReceivedRewards)
                return false;

            return true;
        }

        /// <summary>
        /// Runs neither ResetIfNeed nor any check of its own.
        /// </summary>
        public void ReceiveReward()
        {
            MissionStatus = MissionStatus.ReceivedRewards;
        }

        public bool IsClear()
        {
            if (CurrentNum < MissionModel.ConditionNum)
                return false;

            return true;
        }

        /// <summary>
        /// Card rewards come as RewardNum separate entries of one card each, while every other type
        /// is one entry carrying RewardNum. Types that need an id parse RewardForeignKey as uint,
        /// which throws on text that is not a number, and any other reward type throws
        /// SystemException.
        /// </summary>
        public List<RewardModel> CreateRewardList() {
            var ret = new List<RewardModel>();

            switch( MissionModel.RewardItemType ) {
            case RewardType.Card:
                var cardID = uint.Parse( MissionModel.RewardForeignKey );
                for ( int i = 0; i < MissionModel.RewardNum; i++ ) {
                    ret.Add( RewardModel.CreateCardReward( cardID, RewardRouteType.Mission, 1 ) );
                }
                break;
            case RewardType.Dust:
                ret.Add( RewardModel.CreateDustReward(MissionModel.RewardNum, RewardRouteType.Mission ) );
                break;
            case RewardType.Coin:
                ret.Add( RewardModel.CreateCoinReward(MissionModel.RewardNum, RewardRouteType.Mission ) );
                break;
            case RewardType.ArenaChip:
                ret.Add( RewardModel.CreateArenaChipReward(MissionModel.RewardNum, RewardRouteType.Mission ) );
                break;
            case RewardType.Ticket:
                var ticketID = uint.Parse( MissionModel.RewardForeignKey );
                ret.Add( RewardModel.CreateTicketReward( ticketID, RewardRouteType.Mission, MissionModel.RewardNum ) );
                break;
            case RewardType.Gem:
                var gemID = uint.Parse( MissionModel.RewardForeignKey );
                ret.Add( RewardModel.CreateGemReward( gemID, MissionModel.RewardNum, RewardRouteType.Mission, false ) );
                break;
            case RewardType.Guardian:
                var guardianID = uint.Parse( MissionModel.RewardForeignKey );
                ret.Add(RewardModel.CreateGuardianReward( guardianID, RewardRouteType.Mission ) );
                break;
            case RewardType.Title:
                var titleID = uint.Parse( MissionModel.RewardForeignKey );
                ret.Add( RewardModel.CreateTitleReward( titleID, RewardRouteType.Mission ) );
                break;
            default:
                throw new System.SystemException( string.Empty);
            }
            return ret;
        }

        public float ProgressRate()
        {
            // Float division: CurrentNum 3 of ConditionNum 4 gives 0.75, and a count capped by
            // AddCurrentNum gives 1.
            return (float)CurrentNum / MissionModel.ConditionNum;
        }
    }
}
