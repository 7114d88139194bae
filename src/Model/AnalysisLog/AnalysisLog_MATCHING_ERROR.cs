using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One analytics row recorded when random matching fails: why it failed and for which battle type.
    /// Its field names must match logFields.
    /// </summary>
    public class AnalysisLog_MATCHING_ERROR : AnalysisLogBase
    {
        /// <summary>Why the matching failed.</summary>
        public enum MATCHING_ERROR_TYPE
        {
            /// <summary>No opponent was found before the matching time ran out.</summary>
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
        /// The error type is logged as its number; the battle type as the other PvP logs log theirs.
        /// </summary>
        public static AnalysisLog_MATCHING_ERROR Create(MATCHING_ERROR_TYPE errorType, Mana.Model.Battle.BattleType battleType)
        {
            var logEntry = new AnalysisLog_MATCHING_ERROR();
            logEntry.error_type = (int)errorType;
            logEntry.pvp_type = battleType;
            return logEntry;
        }
    }
}
