/*
 * Builds the analysis-log row for the end of a story stage battle. It combines the stage, both
 * sides' guardians and starting decks, the cards used according to the record keeper, the winner's
 * remaining life and the turn count. Create is the only entry point. The cleared flag comes from
 * the caller as the state before the battle, not from the stage's current progress, so this
 * battle's outcome cannot change it. _GetCardIdText joins the card id lists into comma-separated
 * text with no trailing comma.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Library;
using Mana.Model.Story;
using Mana.Model.Battle;
using Mana.GameComponent.Battle.Record;

namespace Mana.Model.AnalysisLog
{
    // CREATE TABLE "STAGE_BATTLE_END" ("session_id" varchar(255), "area_type" integer, "stage_id" integer, "is_clrd" integer, "main_guardian" integer, "main_deck" varchar(255), "target_guardian" integer, "target_deck" varchar(255), "result" integer, "main_cards" longtext, "ramain_hp" integer, "turn" integer)
    public class AnalysisLog_STAGE_BATTLE_END : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "session_id",
            "area_type",
            "stage_id",
            "is_clrd",
            "main_guardian",
            "main_deck",
            "target_guardian",
            "target_deck",
            "result",
            "main_cards",
            "ramain_hp",
            "turn"
        };

        private AnalysisLog_STAGE_BATTLE_END() { }

        public override string LogId
        {
            get { return "STAGE_BATTLE_END"; }
        }

        public override string SakashoLogLabel
        {
            get { return "STAGE_BATTLE_END"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object session_id { set { SetField("session_id", value); } }

        public object area_type { set { SetField("area_type", value); } }

        public object stage_id { set { SetField("stage_id", value); } }

        public object is_clrd { set { SetField("is_clrd", value); } }

        public object main_guardian { set { SetField("main_guardian", value); } }

        public object main_deck { set { SetField("main_deck", value); } }

        public object target_guardian { set { SetField("target_guardian", value); } }

        public object target_deck { set { SetField("target_deck", value); } }

        public object result { set { SetField("result", value); } }

        public object main_cards { set { SetField("main_cards", value); } }

        public object ramain_hp { set { SetField("ramain_hp", value); } }

        public object turn { set { SetField("turn", value); } }

        /// <summary>
        /// Every reference argument must be non-null, since none of them is checked.
        /// </summary>
        public static AnalysisLog_STAGE_BATTLE_END Create(
            bool isWin,
            StoryStage storyStage,
            BattleInfo battleInfo,
            RecordKeeper recordKeeper,
            bool isClearedBeforeBattle)
        {
            var self = battleInfo.SelfUser;
            var enemy = battleInfo.OpponentUser;

            var analysisLog = new AnalysisLog_STAGE_BATTLE_END();
            analysisLog.session_id = string.Empty;
            analysisLog.area_type = storyStage.WorldModel.ID;
            analysisLog.stage_id = storyStage.StageModel.ID;
            analysisLog.is_clrd = DataUtil.ConvertToInt(isClearedBeforeBattle);
            analysisLog.main_guardian = self.GuardianId;
            // main_deck and target_deck hold the decks each side started with (InitCardIds), while
            // main_cards holds what the record keeper saw used. The two lists answer different
            // questions and need not match.
            analysisLog.main_deck = _GetCardIdText(self.InitCardIds);
            analysisLog.target_guardian = enemy.GuardianId;
            analysisLog.target_deck = _GetCardIdText(enemy.InitCardIds);
            // result goes through DataUtil.ConvertToInt like is_clrd, not through the 1/2 coding
            // used by PVP_END.
            analysisLog.result = DataUtil.ConvertToInt(isWin);
            analysisLog.main_cards = _GetCardIdText(recordKeeper.GetUseCardList().ToArray());
            // The remaining HP recorded is the winner's: the player's own after a win, the
            // enemy's after a loss.
            var hitPoints = isWin
                ? self.GetCurrentLife() : enemy.GetCurrentLife();
            // The life value is cast to int before it is stored in the integer column.
            analysisLog.ramain_hp = (int) hitPoints;
            analysisLog.turn = battleInfo.Turn;
            return analysisLog;
        }

        /// <summary>
        /// For example, {5, 9} gives "5,9", and an empty array gives an empty string.
        /// </summary>
        private static string _GetCardIdText(uint[] cardIds)
        {
            return string.Join(","
                , cardIds.Select(cardId => cardId.ToString()).ToArray());
        }
    }
}
