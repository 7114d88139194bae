using System.Collections.Generic;
using Mana.Model.Reward;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "GET_ITEM" ("stuff_id" varchar(255), "stuff_type" varchar(255), "route_type" int, "route_id" int, "num" int, "num_af" int)
    public class AnalysisLog_GET_ITEM : AnalysisLogBase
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

        private AnalysisLog_GET_ITEM() { }

        public override string LogId
        {
            get { return "GET_ITEM"; }
        }

        public override string SakashoLogLabel
        {
            get { return "GET_ITEM"; }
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
        /// The reward got (its ID, type, route and number), where it came from and how many the player has after.
        /// </summary>
        public static AnalysisLog_GET_ITEM Create(RewardModel reward, uint routeID, int numAfter)
        {
            var ret = new AnalysisLog_GET_ITEM();
            ret.stuff_id = reward.RewardId;
            ret.stuff_type = reward.Type;
            ret.route_type = reward.RewardRouteType;
            ret.route_id = routeID;
            ret.num = reward.RewardNum;
            ret.num_af = numAfter;
            return ret;
        }
    }
}
