/*
 * Builds a MISSION analytics row from a MissionModel: Create fills the five write-only properties,
 * and each one passes its value to SetField under its own column name. Those names match the
 * entries of logFields, which the base class reads through LogFields. LogId and SakashoLogLabel
 * both give MISSION.
 */
using System.Collections.Generic;
using Mana.Model.MasterData;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row for each mission whose rewards were received: the mission, its kind, its condition and its reward.
    /// </summary>
    public class AnalysisLog_MISSION : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "mission_id",
            "mission_type",
            "condition_type",
            "reward_type",
            "reward_num"
        };

        /// <summary>
        /// The constructor is private, so rows are made through Create.
        /// </summary>
        private AnalysisLog_MISSION() { }

        public override string LogId
        {
            get { return "MISSION"; }
        }

        public override string SakashoLogLabel
        {
            get { return "MISSION"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object mission_id { set { SetField("mission_id", value); } }

        public object mission_type { set { SetField("mission_type", value); } }

        public object condition_type { set { SetField("condition_type", value); } }

        public object reward_type { set { SetField("reward_type", value); } }

        public object reward_num { set { SetField("reward_num", value); } }

        /// <summary>
        /// Each value is passed on as MissionModel holds it, so its id and type values reach
        /// SetField without conversion.
        /// </summary>
        public static AnalysisLog_MISSION Create(MissionModel mission)
        {
            var ret = new AnalysisLog_MISSION();
            ret.mission_id = mission.ID;
            ret.mission_type = mission.MissionType;
            ret.condition_type = mission.MissionConditionType;
            ret.reward_type = mission.RewardItemType;
            ret.reward_num = mission.RewardNum;
            return ret;
        }
    }
}
