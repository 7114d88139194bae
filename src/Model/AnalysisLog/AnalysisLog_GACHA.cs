/*
 * Records one card won from a gacha draw as an analysis log. Create fills all five listed fields,
 * so the row passes IsValid, and the discount and resource codes are stored as plain integers
 * written out through ToString.
 */
using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row for each card a gacha draw gave: the gacha hall, how many draws at once, the card, the discount and
    /// what was paid with.
    /// </summary>
    public class AnalysisLog_GACHA : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "gacha_id",
            "times",
            "card_id",
            "discount_type",
            "resource_type"
        };

        private AnalysisLog_GACHA() { }

        public override string LogId
        {
            get { return "GACHA"; }
        }

        public override string SakashoLogLabel
        {
            get { return "GACHA"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object gacha_id { set { SetField("gacha_id", value); } }

        public object times { set { SetField("times", value); } }

        public object card_id { set { SetField("card_id", value); } }

        public object discount_type { set { SetField("discount_type", value); } }

        public object resource_type { set { SetField("resource_type", value); } }

        /// <summary>
        /// gachaHallId is stored under the key gacha_id, and times is how many draws were made at
        /// once. The row reaches the log only through AnalysisLogHelper.Enqueue, which drops it
        /// when no delegate is registered.
        /// </summary>
        public static AnalysisLog_GACHA Create(uint gachaHallId, int times, int cardId, int discountType, int resourceType)
        {
            var ret = new AnalysisLog_GACHA();
            ret.gacha_id = gachaHallId;
            ret.times = times;
            ret.card_id = cardId;
            ret.discount_type = discountType;
            ret.resource_type = resourceType;
            return ret;
        }
    }
}
