/*
 * Describes one mission: its type, a completion condition made of a count and up to five string
 * arguments, a reward, child mission IDs and display ordering. The condition and reward values are
 * kept in GuardProperty wrappers behind their properties, and the other fields are plain
 * auto-properties. The schedule is not a constructor argument and must be attached with
 * SetSchedule. Until then Schedule is null, so IsOpen, IsScheduleLimited and RestTimeSpan, which
 * all read through it, throw a NullReferenceException.
 */
using System;
using Mana.Library;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.Reward;

namespace Mana.Model.MasterData
{
    public class MissionModel
    {
        /// <summary>
        /// Backing stores for the condition and reward properties: each setter writes the wrapper's
        /// Value, and each getter returns the wrapper, which is read back as an int or string.
        /// </summary>
        GuardProperty.GuardInt _ConditionNum = new GuardProperty.GuardInt();
        GuardProperty.GuardString _ConditionArg1 = new GuardProperty.GuardString();
        GuardProperty.GuardString _ConditionArg2 = new GuardProperty.GuardString();
        GuardProperty.GuardString _ConditionArg3 = new GuardProperty.GuardString();
        GuardProperty.GuardString _ConditionArg4 = new GuardProperty.GuardString();
        GuardProperty.GuardString _ConditionArg5 = new GuardProperty.GuardString();
        GuardProperty.GuardString _RewardForeignKey = new GuardProperty.GuardString();
        GuardProperty.GuardInt _RewardNum = new GuardProperty.GuardInt();

        public MissionModel() { }

        public MissionModel(uint id, MissionType missionType, MissionConditionType missionConditionType, int conditionNum, string conditionArg1, string conditionArg2, string conditionArg3, string conditionArg4, string conditionArg5, RewardType rewardItemType, string rewardForeignKey, int rewardNum, uint[] childMissionIds, int displayPriority, uint scheduleId, uint displayOrder, string title, string description)
        {
            this.ID = id;
            this.MissionType = missionType;
            this.MissionConditionType = missionConditionType;
            this.ConditionNum = conditionNum;
            this.ConditionArg1 = conditionArg1;
            this.ConditionArg2 = conditionArg2;
            this.ConditionArg3 = conditionArg3;
            this.ConditionArg4 = conditionArg4;
            this.ConditionArg5 = conditionArg5;
            this.RewardItemType = rewardItemType;
            this.RewardForeignKey = rewardForeignKey;
            this.RewardNum = rewardNum;
            // A null child list becomes an empty array, so callers can loop over ChildMissionIds
            // without a null check.
            this.ChildMissionIds = childMissionIds == null ? new uint[0] : childMissionIds;
            this.DisplayPriority = displayPriority;
            this.ScheduleId = scheduleId;
            this.DisplayOrder = displayOrder;
            this.Title = title;
            this.Description = description;
        }

        public uint ID { get; private set; }
        public MissionType MissionType { get; private set; }
        public MissionConditionType MissionConditionType { get; private set; }
        public int ConditionNum { get { return _ConditionNum; } private set { _ConditionNum.Value = value; } }
        public string ConditionArg1 { get { return _ConditionArg1; } private set { _ConditionArg1.Value = value; } }
        public string ConditionArg2 { get { return _ConditionArg2; } private set { _ConditionArg2.Value = value; } }
        public string ConditionArg3 { get { return _ConditionArg3; } private set { _ConditionArg3.Value = value; } }
        public string ConditionArg4 { get { return _ConditionArg4; } private set { _ConditionArg4.Value = value; } }
        public string ConditionArg5 { get { return _ConditionArg5; } private set { _ConditionArg5.Value = value; } }
        public RewardType RewardItemType { get; private set; }
        public string RewardForeignKey { get { return _RewardForeignKey; } private set { _RewardForeignKey.Value = value; } }
        public int RewardNum { get { return _RewardNum; } private set { _RewardNum.Value = value; } }
        public uint[] ChildMissionIds { get; private set; }
        public int DisplayPriority { get; private set; }
        public uint ScheduleId { get; private set; }
        public uint DisplayOrder { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// 通常ミッションか
        /// </summary>
        public bool IsNormalMission
        {
            // Each of the three type flags compares MissionType with one enum member, so at most
            // one of them is true, and a type other than Normal, Daily or Limited leaves all three
            // false.
            get { return this.MissionType == Model.Mission.MissionType.Normal; }
        }

        /// <summary>
        /// デイリーミッションか
        /// </summary>
        public bool IsDailyMission
        {
            get { return this.MissionType == Model.Mission.MissionType.Daily; }
        }

        /// <summary>
        /// 期間限定ミッションか
        /// </summary>
        public bool IsLimitedMission
        {
            get { return this.MissionType == Model.Mission.MissionType.Limited; }
        }

        /// <summary>
        /// メモリに持ってきたスケジュールを保存するよう
        /// </summary>
        /// <param name="scheduleModel"></param>
        public void SetSchedule(ScheduleModel scheduleModel)
        {
            // Replaces any schedule set earlier; passing null brings back the failing state of the
            // schedule-based properties.
            this.Schedule = scheduleModel;
        }

        /// <summary>
        /// スケジュール情報
        /// </summary>
        public ScheduleModel Schedule { get; private set; }

        /// <summary>
        /// ミッションがいま開催中のものか
        /// </summary>
        public bool IsOpen
        {
            // Hands the open check entirely to ScheduleModel.IsOpen; nothing in the mission itself
            // changes the answer.
            get { return this.Schedule.IsOpen(); }
        }

        /// <summary>
        /// スケジュールと紐付いているか
        /// </summary>
        public bool IsScheduleLimited
        {
            // A schedule whose OpenedAt is 0 counts as not tied to a period, so only a positive
            // start time marks the mission as time-limited.
            get { return this.Schedule.OpenedAt > 0; }
        }

        /// <summary>
        /// ミッション期間の残り時間をTimeSpanで返す
        /// </summary>
        public TimeSpan RestTimeSpan
        {
           get
            {
                // Converts the schedule's ClosedAt Unix time to a DateTime and subtracts the
                // current UTC time converted to JST. The result is negative once closing time has
                // passed; for example, a close 90 minutes from now gives about 01:30:00.
                return DateTimeUtil.UnixTimeToDateTime(this.Schedule.ClosedAt) - DateTimeUtil.ConvertFromUTCtoJST(DateTimeUtil.UtcDateTime(null));
            }
        }
    }
}
