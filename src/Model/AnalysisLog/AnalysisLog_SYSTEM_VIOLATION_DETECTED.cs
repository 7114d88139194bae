/*
 * Builds the analysis-log row for a detected violation: the violating player's id, the reporting
 * player's id, a type string and a message text.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "SYSTEM_VIOLATION_DETECTED" ("violation_player_id" integer, "report_player_id" integer, "type" varchar(255), "obj" varchar(255))
    public class AnalysisLog_SYSTEM_VIOLATION_DETECTED : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "violation_player_id",
            "report_player_id",
            "type",
            "obj"
        };

        private AnalysisLog_SYSTEM_VIOLATION_DETECTED() { }

        public override string LogId
        {
            get { return "SYSTEM_VIOLATION_DETECTED"; }
        }

        public override string SakashoLogLabel
        {
            get { return "SYSTEM_VIOLATION_DETECTED"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object violation_player_id { set { SetField("violation_player_id", value); } }

        public object report_player_id { set { SetField("report_player_id", value); } }

        public object type { set { SetField("type", value); } }

        public object obj { set { SetField("obj", value); } }

        public static AnalysisLog_SYSTEM_VIOLATION_DETECTED Create(int violationPlayerId, int reportPlayerId, string type, string message)
        {
            // The four-argument overload forwards to the five-argument one with string.Empty as
            // the last argument, so both overloads fill the same four columns.
            return Create(violationPlayerId, reportPlayerId, type, message, string.Empty);
        }
        /// <summary>
        /// Values are stored as given; null strings are not replaced.
        /// </summary>
        public static AnalysisLog_SYSTEM_VIOLATION_DETECTED Create(int violationPlayerId, int reportPlayerId, string type, string message, string battleId)
        {
            var logEntry = new AnalysisLog_SYSTEM_VIOLATION_DETECTED();
            logEntry.violation_player_id = violationPlayerId;
            logEntry.report_player_id = reportPlayerId;
            logEntry.type = type;
            // The message text goes into the obj column.
            logEntry.obj = message;
            return logEntry;
        }
    }
}
