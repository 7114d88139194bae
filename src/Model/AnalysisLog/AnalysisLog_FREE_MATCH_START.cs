/*
 * Builds the analysis row for the start of a free or private match from BattleInfo alone. Create
 * takes the session, match type and each side's guardian, and flattens both libraries into
 * comma-joined card ID strings through _CardInfoListToString. It sets all seven listed fields, so
 * the row passes IsValid.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;
using Mana.Model.Card;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One analytics row written when a free or private match starts: both guardians and decks.
    /// </summary>
    public class AnalysisLog_FREE_MATCH_START : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "pvp_type",
            "main_guardian",
            "main_deck",
            "target_id",
            "target_guardian",
            "target_deck"
        };

        private AnalysisLog_FREE_MATCH_START() { }

        public override string LogId
        {
            get { return "FREE_MATCH_START"; }
        }

        public override string SakashoLogLabel
        {
            get { return "FREE_MATCH_START"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object main_deck { set { SetField("main_deck", value); } }

        public object target_id { set { SetField("target_id", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        public object target_deck { set { SetField("target_deck", value); } }

        /// <summary>
        /// Both SelfUser and OpponentUser must be set.
        /// </summary>
        public static AnalysisLog_FREE_MATCH_START Create(BattleInfo battleInfo)
        {
            var logEntry = new AnalysisLog_FREE_MATCH_START();
            logEntry.session_id = battleInfo.BattleUniqueId;
            logEntry.pvp_type = battleInfo.Type;
            logEntry.main_guardian = battleInfo.SelfUser.GuardianId;
            // Each CardInfo in the library list yields its own ID, so repeated entries repeat: two
            // entries for card 5 and one for card 9 give "5,5,9".
            logEntry.main_deck = _CardInfoListToString(battleInfo.SelfUser.CardInfoListInLibrary);
            // Only the opponent's UserId is logged; the player's own ID is not one of the listed
            // fields.
            logEntry.target_id = battleInfo.OpponentUser.UserId;
            logEntry.target_guardian = battleInfo.OpponentUser.GuardianId;
            logEntry.target_deck = _CardInfoListToString(battleInfo.OpponentUser.CardInfoListInLibrary);
            return logEntry;
        }

        /// <summary>
        /// Card IDs joined with commas, for example "5,9".
        /// </summary>
        private static string _CardInfoListToString(List<CardInfo> cardInfoList)
        {
            // An empty list gives an empty string; a null list makes Select throw
            // ArgumentNullException.
            return string.Join(",", cardInfoList.Select(item => item.ID.ToString()).ToArray());
        }
    }
}
