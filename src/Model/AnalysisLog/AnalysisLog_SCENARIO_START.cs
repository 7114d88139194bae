/*
 * Builds the analysis-log row for the start of a story scenario stage, with the same four columns
 * as SCENARIO_END: an empty session_id, the world id, the stage id and the cleared flag taken from
 * the stage's progress.
 */
using System.Collections.Generic;
using Mana.Library;
using Mana.Model.Story;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "SCENARIO_START" ("session_id" varchar(255), "area_type" integer, "stage_id" integer, "is_clrd" integer)
    public class AnalysisLog_SCENARIO_START : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "area_type",
            "stage_id",
            "is_clrd"
        };

        private AnalysisLog_SCENARIO_START() { }

        public override string LogId
        {
            get { return "SCENARIO_START"; }
        }

        public override string SakashoLogLabel
        {
            get { return "SCENARIO_START"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object area_type { set { SetField("area_type", value); } }

        public object stage_id { set { SetField("stage_id", value); } }

        public object is_clrd { set { SetField("is_clrd", value); } }

        public static AnalysisLog_SCENARIO_START Create(StoryStage storyStage)
        {
            var analysisLog = new AnalysisLog_SCENARIO_START();
            analysisLog.session_id = string.Empty;
            // A null storyStage is allowed: area_type, stage_id and is_clrd then all become 0
            // instead of throwing.
            analysisLog.area_type = storyStage != null ? storyStage.WorldModel.ID : 0;
            analysisLog.stage_id = storyStage != null ? storyStage.StageModel.ID : 0;
            // For a non-null stage, is_clrd tests whether StageProgress.Progress equals
            // StoryProgress.Cleared and passes that bool to DataUtil.ConvertToInt.
            analysisLog.is_clrd = storyStage == null
                ? 0 : DataUtil.ConvertToInt(storyStage.StageProgress.Progress == StoryProgress.Cleared);

            return analysisLog;
        }
    }
}
