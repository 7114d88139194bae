using System.Collections.Generic;
using Mana.Model.Reward;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row for each item got: what it is, by which route, how many and the amount held afterwards.
    /// </summary>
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
        /// The item, its type, route and amount come from the reward; routeID names the source within the route
        /// (0 where there is none) and numAfter is the amount held after getting it.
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
