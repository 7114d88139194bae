/*
 * Records one tutorial step and the detail within it as an analysis log; Create fills both listed
 * fields, so every row it returns passes IsValid.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// A step of the first play (the tutorial), and the detail within that step.
    /// </summary>
    public class AnalysisLog_FIRST_PLAY : AnalysisLogBase
    {
        /// <summary>
        /// Each setter below passes its key to SetField, which throws ArgumentException for a key
        /// not in this set, so renaming an entry here means renaming it in its setter too.
        /// </summary>
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "tutorial_step",
            "tutorial_step_detail"
        };

        private AnalysisLog_FIRST_PLAY() { }

        public override string LogId
        {
            get { return "FIRST_PLAY"; }
        }

        public override string SakashoLogLabel
        {
            get { return "FIRST_PLAY"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object tutorial_step { set { SetField("tutorial_step", value); } }

        public object tutorial_step_detail { set { SetField("tutorial_step_detail", value); } }

        public static AnalysisLog_FIRST_PLAY Create(int tutorialStep, int tutorialStepDetail)
        {
            var logEntry = new AnalysisLog_FIRST_PLAY();
            logEntry.tutorial_step = tutorialStep;
            logEntry.tutorial_step_detail = tutorialStepDetail;
            return logEntry;
        }
    }
}
