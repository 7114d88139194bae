/*
 * Builds the analysis-log row for one item use: which item was used, through which route, how many
 * were used and how many are left.
 */
using System.Collections.Generic;
using Mana.Model.Reward;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "USE_ITEM" ("stuff_id" varchar(255), "stuff_type" varchar(255), "route_type" int, "route_id" int, "num" int, "num_af" int)
    public class AnalysisLog_USE_ITEM : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "stuff_id",
            "stuff_type",
            "route_type",
            "route_id",
            "num",
            "num_af"
        };

        private AnalysisLog_USE_ITEM() { }

        public override string LogId
        {
            get { return "USE_ITEM"; }
        }

        public override string SakashoLogLabel
        {
            get { return "USE_ITEM"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object stuff_id { set { SetField("stuff_id", value); } }

        public object stuff_type { set { SetField("stuff_type", value); } }

        public object route_type { set { SetField("route_type", value); } }

        public object route_id { set { SetField("route_id", value); } }

        public object num { set { SetField("num", value); } }

        public object num_af { set { SetField("num_af", value); } }

        /// <summary>
        /// itemType and routeType reach SetField as boxed enum values, not as strings or numbers;
        /// these setters do no conversion for the varchar and int columns.
        /// </summary>
        public static AnalysisLog_USE_ITEM Create(uint itemID, RewardType itemType, RewardRouteType routeType, uint routeID, int useNum, int numAfter)
        {
            var ret = new AnalysisLog_USE_ITEM();
            ret.stuff_id = itemID;
            ret.stuff_type = itemType;
            ret.route_type = routeType;
            ret.route_id = routeID;
            ret.num = useNum;
            // num holds the amount used and num_af the count after use; neither value is checked
            // against the other.
            ret.num_af = numAfter;
            return ret;
        }
    }
}
