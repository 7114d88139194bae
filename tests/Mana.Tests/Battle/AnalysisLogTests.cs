using System;
using System.Collections;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Battle.Record;
using Mana.Model.AnalysisLog;
using Mana.Model.Battle;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Battle
{
    /// <summary>
    /// The PvP end log that the result state sends for rank, event, colosseum and arena battles (AnalysisLog_PVP_END
    /// through AnalysisLogManager, as BattleStateResult sends it).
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
    }
}
