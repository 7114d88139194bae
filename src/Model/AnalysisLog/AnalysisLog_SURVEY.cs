/*
 * Records which initialization checkpoint was reached, storing the checkpoint's enum member name
 * as the only column.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "SURVEY" ("check_point_type" varchar(255))
    public class AnalysisLog_SURVEY : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "check_point_type",
        };

        private AnalysisLog_SURVEY() { }

        public override string LogId
        {
            get { return "SURVEY"; }
        }

        public override string SakashoLogLabel
        {
            get { return "SURVEY"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        /// <summary>
        /// Each member's name is the text that gets logged, so renaming a member changes the values
        /// written to check_point_type.
        /// </summary>
        public enum CHECK_POINT_TYPE
        {
            // initializing
            LoadCommonSoundService_UpdateProject,
            LoadCommonSoundService_LocalizedUpdateProject,
            LoadCommonSoundService_LoadBank_SE_Common,
            LoadCommonSoundService_LoadBank_BGM_Common,
            LoadCommonSoundService_LoadBank_VOICE_Common,
        }

        public object check_point_type { set { SetField("check_point_type", value); } }

        public static AnalysisLog_SURVEY Create(CHECK_POINT_TYPE check_point_type)
        {
            var analysisLog = new AnalysisLog_SURVEY();
            // ToString gives the member name, e.g. LoadCommonSoundService_LoadBank_SE_Common, not
            // its number.
            analysisLog.check_point_type = check_point_type.ToString();
            return analysisLog;
        }
    }
}
