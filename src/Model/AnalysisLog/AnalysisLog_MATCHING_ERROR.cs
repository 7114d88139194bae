using System.Collections.Generic;
using Mana.Model.Battle;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One analytics row written when a random matching fails (no opponent found in time).
    /// </summary>
    public class AnalysisLog_MATCHING_ERROR : AnalysisLogBase
    {
        /// <summary>
        /// Why the matching failed.
        /// </summary>
        public enum MATCHING_ERROR_TYPE
        {
            TimeOut = 1,
        }

        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "error_type",
            "pvp_type",
        };

        private AnalysisLog_MATCHING_ERROR() { }

        public override string LogId
        {
            get { return "MATCHING_ERROR"; }
        }

        public override string SakashoLogLabel
        {
            get { return "MATCHING_ERROR"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object error_type { set { SetField("error_type", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        /// <summary>
        /// The failure kind and the battle type the matching was for.
        /// </summary>
        public static AnalysisLog_MATCHING_ERROR Create(MATCHING_ERROR_TYPE errorType, BattleType battleType)
        {
            var logEntry = new AnalysisLog_MATCHING_ERROR();
            logEntry.error_type = (int)errorType;
            logEntry.pvp_type = battleType;
            return logEntry;
        }
    }
}
