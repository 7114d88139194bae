/*
 * Builds the analysis-log row for the end of a story scenario stage: the world id as area_type,
 * the stage id, and whether the stage counts as cleared. session_id is always empty.
 */
using System.Collections.Generic;
using Mana.Library;
using Mana.Model.Story;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "SCENARIO_END" ("session_id" varchar(255), "area_type" integer, "stage_id" integer, "is_clrd" integer)
    public class AnalysisLog_SCENARIO_END : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "area_type",
            "stage_id",
            "is_clrd"
        };

        private AnalysisLog_SCENARIO_END() { }

        public override string LogId
        {
            get { return "SCENARIO_END"; }
        }

        public override string SakashoLogLabel
        {
            get { return "SCENARIO_END"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object area_type { set { SetField("area_type", value); } }

        public object stage_id { set { SetField("stage_id", value); } }

        public object is_clrd { set { SetField("is_clrd", value); } }

        /// <summary>
        /// Unlike the start logs, this method uses storyStage without a null check, so a null stage
        /// throws here instead of logging zeros.
        /// </summary>
        public static AnalysisLog_SCENARIO_END Create(StoryStage storyStage)
        {
            var analysisLog = new AnalysisLog_SCENARIO_END();
            analysisLog.session_id = string.Empty;
            analysisLog.area_type = storyStage.WorldModel.ID;
            analysisLog.stage_id = storyStage.StageModel.ID;
            // The cleared state is read from StageProgress when Create runs, so a progress update
            // made afterwards is not seen by this entry.
            analysisLog.is_clrd = DataUtil.ConvertToInt(
                storyStage.StageProgress.Progress == StoryProgress.Cleared);
            return analysisLog;
        }
    }
}
