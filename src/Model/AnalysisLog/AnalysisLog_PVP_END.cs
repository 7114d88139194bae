/*
 * Builds the analysis-log row written when a PvP battle ends, filling one field per column from
 * the battle state, the battle record and the win flag. Callers get instances only through Create,
 * because the constructor is private. The constructor runs first and stores the current rank match
 * id in LogEntry. Create later reads that value back to choose between the two rating formulas for
 * af_rating. Each write-only property hands its value to SetField under a key spelled the same as
 * the column, so the keys in logFields, the property names and the table columns must stay in
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;

namespace Mana.Model.AnalysisLog
{
    public class AnalysisLog_PVP_END : AnalysisLogBase
    {
        /*
         * CREATE TABLE "PVP_END" (
"session_id" varchar(255) DEFAULT NULL,
  "pvp_type" int(11) DEFAULT NULL,
  "result" int(11) DEFAULT NULL,
  "main_cards" longtext,
  "ramain_hp" int(11) DEFAULT NULL,
  "turn" int(11) DEFAULT NULL,
  "match_type" int(11) DEFAULT NULL,
  "match_time" int(11) DEFAULT NULL,
  "mismatch_type" varchar(255) DEFAULT NULL,
  "game_record" longtext,
  "npc_flg" int(11) DEFAULT NULL,
  "diff_rating" int(11) DEFAULT NULL,
  "af_rating" int(11) DEFAULT NULL,
  "player_order" int(11) DEFAULT NULL,
  "target_id" int(11) DEFAULT NULL,
  "target_rank" int(11) DEFAULT NULL,
  "main_guardian" int(11) DEFAULT NULL,
  "target_guardian" int(11) DEFAULT NULL
)
         * */
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "pvp_type",
            "result",
            "main_cards",
            "ramain_hp",
            "turn",
            "match_type",
            "match_time",
            "mismatch_type",
            "game_record",
            "npc_flg",
            "diff_rating",
            "af_rating",
            "player_order",
            "target_id",
            "target_rank",
            "main_guardian",
            "target_guardian"
        };

        /// <summary>
        /// The rank match open now (0 when none is) rides along as rank_match_id, which Create reads to pick the
        /// rating formula; it is no column of the log.
        /// </summary>
        private AnalysisLog_PVP_END()
        {
            // The current JST time from the TimeManager singleton decides which rank match counts
            // as open, so the rating formula Create picks depends on when the entry is built.
            var rankMatch = new Mana.Service.Colosseum.RankMatchService().CurrentRankMatch(Mana.Framework.GameComponent.GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
            LogEntry["rank_match_id"] = rankMatch != null ? (int)rankMatch.ID : 0;
        }

        public override string LogId
        {
            get { return "PVP_END"; }
        }

        public override string SakashoLogLabel
        {
            get { return "PVP_END"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        /// <summary>
        /// These properties are setters only: each stores its value under the matching column key,
        /// and nothing can be read back through them.
        /// </summary>
        public object session_id { set { SetField("session_id", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        public object result { set { SetField("result", value); } }

        public object main_cards { set { SetField("main_cards", value); } }

        public object ramain_hp { set { SetField("ramain_hp", value); } }

        public object turn { set { SetField("turn", value); } }

        public object match_type { set { SetField("match_type", value); } }

        public object match_time { set { SetField("match_time", value); } }

        public object mismatch_type { set { SetField("mismatch_type", value); } }

        public object game_record { set { SetField("game_record", value); } }

        public object npc_flg { set { SetField("npc_flg", value); } }

        public object diff_rating { set { SetField("diff_rating", value); } }

        public object af_rating { set { SetField("af_rating", value); } }

        public object player_order { set { SetField("player_order", value); } }

        public object target_id { set { SetField("target_id", value); } }

        public object target_rank { set { SetField("target_rank", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        /// <summary>
        /// Expects battleInfo, its SelfUser, OpponentUser and InitParam, and rk all to be non-null,
        /// since each one is dereferenced without a check.
        /// </summary>
        public static AnalysisLog_PVP_END Create(BattleInfo battleInfo, GameComponent.Battle.Record.RecordKeeper rk, bool isWon)
        {
            var logEntry = new AnalysisLog_PVP_END();
            logEntry.session_id = battleInfo.BattleUniqueId;
            logEntry.pvp_type = battleInfo.Type;
            // result is 1 for a win and 2 for a loss, not 1 and 0.
            logEntry.result = isWon ? 1 : 2;
            // The record keeper's used-card ids become one comma-separated string, e.g. {101, 205,
            // 101} gives "101,205,101"; repeated ids stay in.
            logEntry.main_cards = _GetCardIdText(rk.GetUseCardList().ToArray());
            logEntry.ramain_hp = battleInfo.SelfUser.Life;
            logEntry.turn = battleInfo.Turn;
            // An opponent whose UserId is 0 is logged as match_type 2, and any other opponent as
            // 1.
            logEntry.match_type = battleInfo.OpponentUser.UserId == 0u ? 2 : 1;
            logEntry.match_time = 1;
            logEntry.mismatch_type = string.Empty;
            logEntry.game_record = rk.ToZippedJSON();
            // player_order is 1 when the attacking side's user id equals the player's own,
            // otherwise 0.
            logEntry.player_order = (battleInfo.InitParam.AttackingSide.UserId == battleInfo.SelfUser.UserId) ? 1 : 0;
            logEntry.target_id = battleInfo.OpponentUser.UserId;
            logEntry.target_rank = battleInfo.OpponentUser.RankId;
            logEntry.target_guardian = battleInfo.OpponentUser.GuardianId;
            logEntry.main_guardian = battleInfo.SelfUser.GuardianId;
            logEntry.npc_flg = battleInfo.InitParam.ForceCPUMode ? 1 : 0;
            // This is the absolute gap between the two Rate values, so self 1500 against opponent
            // 1620 gives 120, the same as 1620 against 1500.
            logEntry.diff_rating = Math.Abs(battleInfo.SelfUser.Rate.Value - battleInfo.OpponentUser.Rate.Value);

            // Unboxes the int stored by the constructor; storing any other type under that key
            // would make this cast throw.
            var rankId = (int)logEntry.LogEntry["rank_match_id"];
            // Rank match ids below RANK_MATCH_ID_2017_11, including 0 when none is open, use the
            // default ELO formula; that id and later ones use CalcManaRate. Both formulas receive
            // the same self rate, opponent rate and win flag.
            if (rankId < Config.RankMatch.RANK_MATCH_ID_2017_11)
            {
                logEntry.af_rating = (new Model.Battle.RatingLogic()).CalcDefaultELORate(
                    battleInfo.SelfUser.Rate.Value,
                    battleInfo.OpponentUser.Rate.Value,
                    isWon);
            }
            else
            {
                logEntry.af_rating = (new Model.Battle.RatingLogic()).CalcManaRate(
                    battleInfo.SelfUser.Rate.Value,
                    battleInfo.OpponentUser.Rate.Value,
                    isWon);
            }
            return logEntry;
        }

        /// <summary>
        /// Joins the ids with commas and no trailing separator; an empty array yields an empty
        /// string.
        /// </summary>
        private static string _GetCardIdText(uint[] cardIds)
        {
            return string.Join(","
                , cardIds.Select(cardId => cardId.ToString()).ToArray());
        }
    }
}
