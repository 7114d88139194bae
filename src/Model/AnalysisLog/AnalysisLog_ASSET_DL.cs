/*
 * Records one stage of the title's asset download as a single-field analysis log; Create sets
 * progress_type, so the row passes IsValid.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// The asset download at the title: started, the opening movie shown, done.
    /// </summary>
    public class AnalysisLog_ASSET_DL : AnalysisLogBase
    {
        /// <summary>
        /// ToLtsv writes an enum as its integer, so these numbers are what reaches the log: DONE is
        /// written as progress_type:3, and renumbering them changes the logged codes.
        /// </summary>
        public enum ProgressType
        {
            START = 1,
            MOVIE = 2,
            DONE = 3
        }

        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "progress_type"
        };

        private AnalysisLog_ASSET_DL() { }

        public override string LogId
        {
            get { return "ASSET_DL"; }
        }

        public override string SakashoLogLabel
        {
            get { return "ASSET_DL"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object progress_type { set { SetField("progress_type", value); } }

        public static AnalysisLog_ASSET_DL Create(ProgressType progressType)
        {
            var logEntry = new AnalysisLog_ASSET_DL();
            logEntry.progress_type = progressType;
            return logEntry;
        }
    }
}
