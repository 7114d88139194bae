using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row when the arena deck is complete: the picked guardian and the picked cards.
    /// </summary>
    public class AnalysisLog_ARENA_DECK : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "guardian_id",
            "deck"
        };

        private AnalysisLog_ARENA_DECK() { }

        public override string LogId
        {
            get { return "ARENA_DECK"; }
        }

        public override string SakashoLogLabel
        {
            get { return "ARENA_DECK"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object guardian_id { set { SetField("guardian_id", value); } }

        public object deck { set { SetField("deck", value); } }

        /// <summary>
        /// The card IDs are written each followed by a comma, for example IDs 5 and 9 give "5,9,".
        /// </summary>
        public static AnalysisLog_ARENA_DECK Create(uint guardianId, IEnumerable<uint> cardIds)
        {
            var ret = new AnalysisLog_ARENA_DECK();
            ret.guardian_id = guardianId;
            ret.deck = cardIds.Aggregate(string.Empty, (acc, id) => acc + id + ",");
            return ret;
        }
    }
}
