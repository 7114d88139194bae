/*
 * Builds the analysis-log row written when a PvP battle starts: both guardians, both starting
 * decks, the opponent's rank and, for arena battles only, both players' ratings. Create takes
 * everything from one BattleInfo, and the private constructor leaves every value to it. Each
 * setter stores its value under the column name listed in logFields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle;
using Mana.Model.Card;

namespace Mana.Model.AnalysisLog
{
    public class AnalysisLog_PVP_START : AnalysisLogBase
    {
        /*
         * CREATE TABLE "PVP_START" (
"session_id" varchar(255) DEFAULT NULL,
  "pvp_type" int(11) DEFAULT NULL,
  "main_guardian" int(11) DEFAULT NULL,
  "main_deck" varchar(255) DEFAULT NULL,
  "target_guardian" varchar(255) DEFAULT NULL,
  "target_deck" int(11) DEFAULT NULL,
  "target_rank" varchar(255) DEFAULT NULL,
  "arena_matching_rate" int(11) DEFAULT NULL,
  "arena_target_matching_rate" int(11) DEFAULT NULL
)
         */
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "pvp_type",
            "main_guardian",
            "main_deck",
            "target_guardian",
            "target_deck",
            "target_rank",
            "arena_matching_rate",
            "arena_target_matching_rate"
        };

        private AnalysisLog_PVP_START() { }

        public override string LogId
        {
            get { return "PVP_START"; }
        }

        public override string SakashoLogLabel
        {
            get { return "PVP_START"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object pvp_type { set { SetField("pvp_type", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object main_deck { set { SetField("main_deck", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        public object target_deck { set { SetField("target_deck", value); } }

        public object target_rank { set { SetField("target_rank", value); } }

        public object arena_matching_rate { set { SetField("arena_matching_rate", value); } }

        public object arena_target_matching_rate { set { SetField("arena_target_matching_rate", value); } }

        public static AnalysisLog_PVP_START Create(BattleInfo battleInfo)
        {
            var logEntry = new AnalysisLog_PVP_START();
            logEntry.session_id = battleInfo.BattleUniqueId;
            logEntry.pvp_type = battleInfo.Type;
            logEntry.main_guardian = battleInfo.SelfUser.GuardianId;
            // Deck strings here come from the cards in each user's library and keep a trailing
            // comma, unlike the comma-joined id lists in PVP_END and STAGE_BATTLE_END.
            logEntry.main_deck = _CardInfoListToString(battleInfo.SelfUser.CardInfoListInLibrary);
            logEntry.target_guardian = battleInfo.OpponentUser.GuardianId;
            logEntry.target_deck = _CardInfoListToString(battleInfo.OpponentUser.CardInfoListInLibrary);
            logEntry.target_rank = battleInfo.OpponentUser.RankId;
            
            // Both ratings default to 0, so every battle type except ArenaBattle logs 0 in both
            // rate columns, and Rate is read only for arena battles.
            var selfRate = 0;
            var opponentRate = 0;
            if (battleInfo.Type == BattleType.ArenaBattle)
            {
                selfRate = battleInfo.SelfUser.Rate.Value;
                opponentRate = battleInfo.OpponentUser.Rate.Value;
            }
            logEntry.arena_matching_rate = selfRate;
            logEntry.arena_target_matching_rate = opponentRate;
            return logEntry;
        }

        /// <summary>
        /// Appends each card ID followed by a comma: IDs 12 and 40 give "12,40,", and an empty list
        /// gives an empty string. A null list makes Aggregate throw.
        /// </summary>
        private static string _CardInfoListToString(List<CardInfo> cardInfoList)
        {
            return cardInfoList.Aggregate(
                string.Empty,
                (acc, item) => acc + item.ID + ",");
        }
    }
}
