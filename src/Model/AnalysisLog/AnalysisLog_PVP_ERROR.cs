/*
 * Builds the analysis-log row for a PvP battle whose result is reported together with an error
 * log, copying every value from a BattleResultChecker result cache. Create is the only way to get
 * an instance. Each write-only property stores its value under a key spelled as in logFields and
 * the column list above it.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    public class AnalysisLog_PVP_ERROR : AnalysisLogBase
    {
        // CREATE TABLE "PVP_ERROR" ("session_id" varchar(255), "pvp_type" integer, "is_won" integer, "no_contest" integer, "main_guardian" integer, "target_id" integer, "target_guardian" integer, "match_type" integer, "event_match_id" integer, "error_log_type" varchar(255), "error_log_message" text)
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "pvp_type",
            "is_won",
            "no_contest",
            "main_guardian",
            "target_id",
            "target_guardian",
            "match_type",
            "event_match_id",
            "error_log_type",
            "error_log_message",
        };

        /// <summary>
        /// The constructor is private so that entries come only from Create.
        /// </summary>
        private AnalysisLog_PVP_ERROR() { }

        public override string LogId
        {
            get { return "PVP_ERROR"; }
        }

        public override string SakashoLogLabel
        {
            get { return "PVP_ERROR"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        public object is_won { set { SetField("is_won", value); } }

        public object no_contest { set { SetField("no_contest", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object target_id { set { SetField("target_id", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        public object match_type { set { SetField("match_type", value); } }

        public object event_match_id { set { SetField("event_match_id", value); } }

        public object error_log_type { set { SetField("error_log_type", value); } }

        public object error_log_message { set { SetField("error_log_message", value); } }

        /// <summary>
        /// battleResultCache must be non-null. Its fields are copied as they are, and only the two
        /// flags and match_type are converted to numbers.
        /// </summary>
        public static AnalysisLog_PVP_ERROR Create(
            GameComponent.MainMenu.Controller.BattleResultChecker.ResultCache battleResultCache)
        {
            var logEntry = new AnalysisLog_PVP_ERROR();
            logEntry.session_id = battleResultCache.sessionId;
            logEntry.pvp_type = battleResultCache.type;
            // Both flags use 1 for true and 2 for false, the same coding as result in PVP_END
            // rather than 1/0.
            logEntry.is_won = battleResultCache.won ? 1 : 2;
            logEntry.no_contest = battleResultCache.isNoContest ? 1 : 2;
            logEntry.main_guardian = battleResultCache.selfGuardianId;
            logEntry.target_id = battleResultCache.opponentUserId;
            logEntry.target_guardian = battleResultCache.opponentGuardianId;
            // Same rule as PVP_END: an opponent user id of 0 gives match_type 2, and anything else
            // gives 1.
            logEntry.match_type = (battleResultCache.opponentUserId == 0u) ? 2 : 1;
            // event_match_id is copied straight from the cache; this log does no rank-match lookup
            // as PVP_END does.
            logEntry.event_match_id = battleResultCache.eventMatchId;
            // error_log_type and error_log_message take the cache's log type string and log text
            // unchanged.
            logEntry.error_log_type = battleResultCache.logTypeString;
            logEntry.error_log_message = battleResultCache.logString;
            return logEntry;
        }
    }
}
