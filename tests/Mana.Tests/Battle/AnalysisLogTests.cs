using System;
using System.Collections;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Battle.Record;
using Mana.GameComponent.Battle.UI.Result;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Tests.Deck;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// The PvP end log that the result state sends for rank, event, colosseum and arena battles (AnalysisLog_PVP_END
    /// through AnalysisLogManager, as BattleStateResult sends it), and the stage end log a story battle's result queues.
    /// </summary>
    [Collection("Battle")]
    public class AnalysisLogTests
    {
        [Fact]
        public void PvpEndLog_InARankMatchOpenNow_IsSentWithTheRatingOfThatRankMatchsFormula()
        {
            // The card pool, the title every new player has, and a rank match of the Mana rating (from
            // RANK_MATCH_ID_2017_11 on) open at the clock's time.
            var masters = BattleMasterData.Tables();
            masters.Add(new TitleMaster(new ArrayList { Row(("ID", 1L), ("IsInitialUnlocked", true)) }));
            masters.Add(new RankMatchMaster(new ArrayList
            {
                Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2026/12/01 00:00:00"), ("EndTime", "2026/12/31 23:59:59")),
            }));
            masters.Add(new VariousMaster(new ArrayList { Row(("ID", 1L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "30")) }));
            Mana.Tests.Services.ServerSession.NewPlayer(masters);
            SakashoServer.Now = new DateTime(2026, 12, 10, 3, 0, 0, DateTimeKind.Utc);
            var battle = BattleMasterData.CreateBattle(new[] { BattleMasterData.Soldier }, new[] { BattleMasterData.Soldier }, 20);
            int logsBefore = SakashoServer.Logs.Count;

            AnalysisLogManager.Enqueue(AnalysisLog_PVP_END.Create(battle, new RecordKeeper(), true));
            AnalysisLogManager.SendQueued();

            var sent = SakashoServer.Logs.Skip(logsBefore).Single(log => log.Key == "PVP_END");
            int manaRate = new RatingLogic().CalcManaRate(battle.SelfUser.Rate.Value, battle.OpponentUser.Rate.Value, true);
            Assert.Contains("\taf_rating:" + manaRate + "\t", sent.Value + "\t");
            Assert.Contains("result:1", sent.Value);
            Assert.DoesNotContain("rank_match_id", sent.Value);
        }

        [Fact]
        public void StageBattleEndLog_AfterAStoryBattleWon_HoldsThePlayersRemainingHp()
        {
            // The story's battle stage played to its result on the screen's handlers: the CPU's guardian falls.
            var param = StorySceneTests.SelectBattleStage(new UserDeck(1, "mine", DeckMasterData.Alliance, DeckMasterData.Guardian,
                Enumerable.Repeat(DeckMasterData.Soldier, 3).ToList(), "2026/12/01 00:00:00"));
            SakashoServer.Now = new DateTime(2026, 1, 1, 3, 0, 0, DateTimeKind.Utc);
            var scene = Mana.Tests.BattleScene.BattleScene.Switch(param);
            int logsBefore = SakashoServer.Logs.Count;
            UnityEngine.EngineLoop.AfterUpdate += () =>
            {
                scene.PlayerTap();
                var modal = UnityEngine.Object.FindObjectOfType<BattleResultModal>();
                if (modal != null && modal.IsOpen)
                {
                    modal.OnScreenClick();
                }
            };
            UnityEngine.EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<StoryBattleResultModal>()?.IsOpen == true, 8000);
            Assert.True(scene.BattleInfo.OpponentUser.IsDead());
            // The first clear's rewards tapped through (the stage's dust, its info page): the result ends.
            UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Achivement.UI.AchievedWindow>().OnClickScreen();
            UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow>().ClickNextButton();
            UnityEngine.EngineLoop.RunFrames(5);

            AnalysisLogManager.SendQueued();
            var sent = SakashoServer.Logs.Skip(logsBefore).Single(log => log.Key == "STAGE_BATTLE_END");
            Assert.Contains("result:1", sent.Value);
            Assert.Equal("ramain_hp:" + scene.BattleInfo.SelfUser.Life, sent.Value.Split('\t').Single(field => field.StartsWith("ramain_hp:")));
        }
    }
}
