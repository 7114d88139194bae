/*
 * Builds the analysis row for the end of a free or private match from the battle state and the
 * record keeper. Create reads the session, match type, turn, life, guardians and both user IDs
 * from BattleInfo, takes the used cards and the zipped game record from RecordKeeper, and fills
 * all eleven listed fields, so the row passes IsValid.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One analytics row written when a free or private match ends: the result, the cards used,
    /// the life left, the turns and the game record.
    /// </summary>
    public class AnalysisLog_FREE_MATCH_END : AnalysisLogBase
    {
        /// <summary>
        /// The key ramain_hp is spelled the same way here, in its setter and in Create; SetField
        /// matches keys exactly, so changing only one spelling throws ArgumentException.
        /// </summary>
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "pvp_type",
            "result",
            "main_cards",
            "ramain_hp",
            "turn",
            "game_record",
            "player_order",
            "target_id",
            "main_guardian",
            "target_guardian"
        };

        private AnalysisLog_FREE_MATCH_END() { }

        public override string LogId
        {
            get { return "FREE_MATCH_END"; }
        }

        public override string SakashoLogLabel
        {
            get { return "FREE_MATCH_END"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        public object result { set { SetField("result", value); } }

        public object main_cards { set { SetField("main_cards", value); } }

        public object ramain_hp { set { SetField("ramain_hp", value); } }

        public object turn { set { SetField("turn", value); } }

        public object game_record { set { SetField("game_record", value); } }

        public object player_order { set { SetField("player_order", value); } }

        public object target_id { set { SetField("target_id", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        /// <summary>
        /// Result code 1 is a win and 2 a loss, as in the PvP end row.
        /// </summary>
        public static AnalysisLog_FREE_MATCH_END Create(BattleInfo battleInfo, GameComponent.Battle.Record.RecordKeeper rk, bool isWon)
        {
            var logEntry = new AnalysisLog_FREE_MATCH_END();
            logEntry.session_id = battleInfo.BattleUniqueId;
            logEntry.pvp_type = battleInfo.Type;
            logEntry.result = isWon ? 1 : 2;
            // Used card IDs are joined with no trailing comma, unlike the arena deck row: IDs 5
            // and 9 give "5,9", and an empty list gives an empty string.
            logEntry.main_cards = string.Join(",", rk.GetUseCardList().Select(cardId => cardId.ToString()).ToArray());
            logEntry.ramain_hp = battleInfo.SelfUser.Life;
            logEntry.turn = battleInfo.Turn;
            // ToLtsv turns any tab or newline in the record text into a space, so the row stays on
            // one line.
            logEntry.game_record = rk.ToZippedJSON();
            // 1 when the attacking side's UserId is the player's own, else 0.
            logEntry.player_order = (battleInfo.InitParam.AttackingSide.UserId == battleInfo.SelfUser.UserId) ? 1 : 0;
            logEntry.target_id = battleInfo.OpponentUser.UserId;
            logEntry.main_guardian = battleInfo.SelfUser.GuardianId;
            logEntry.target_guardian = battleInfo.OpponentUser.GuardianId;
            return logEntry;
        }
    }
}
