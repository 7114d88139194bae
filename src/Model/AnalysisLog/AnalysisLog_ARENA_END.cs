/*
 * Records the end of an arena challenge as one analysis log with three fields: whether it was
 * retired, the wins and the losses. The constructor is private, so Create is the only way to build
 * one, and it sets every listed field, so each row it returns passes IsValid.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row when an arena challenge ends and its rewards are taken: retired or played out, with its wins and losses.
    /// </summary>
    public class AnalysisLog_ARENA_END : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "is_retired",
            "win_num",
            "lose_num"
        };

        private AnalysisLog_ARENA_END() { }

        public override string LogId
        {
            get { return "ARENA_END"; }
        }

        public override string SakashoLogLabel
        {
            get { return "ARENA_END"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object is_retired { set { SetField("is_retired", value); } }

        public object win_num { set { SetField("win_num", value); } }

        public object lose_num { set { SetField("lose_num", value); } }

        /// <summary>
        /// Bools are written through ToString, so Create(false, 3, 1) writes is_retired:False,
        /// win_num:3 and lose_num:1.
        /// </summary>
        public static AnalysisLog_ARENA_END Create(bool isRetired, int winNum, int loseNum)
        {
            var ret = new AnalysisLog_ARENA_END();
            ret.is_retired = isRetired;
            ret.win_num = winNum;
            ret.lose_num = loseNum;
            return ret;
        }
    }
}
