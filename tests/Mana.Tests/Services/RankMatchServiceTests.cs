using System.Collections;
using System.Collections.Generic;
using Mana.Dao.MasterData;
using Mana.Service.Colosseum;
using Mana.Tests.Battle;
using MIDEFEN.Repository;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Services
{
    public class RankMatchServiceTests
    {
        private static IDictionary Rank(uint id, uint next, uint previous, int starBase)
        {
            return Row(("ID", (long)id), ("NextRankId", (long)next), ("PreviousRankId", (long)previous), ("StarBaseNum", (long)starBase),
                ("NextInitRankId", 115L), ("NextInitStarNum", 0L));
        }

        [Fact]
        public void RankMatch_WinsRankUpAndALossResetsTheRun_SavedOnTheServer()
        {
            // The starting rank G (115) needs 2 stars to go up to F (114).
            PlayerServiceTests.NewInitializedPlayer(
                new RankMaster(new ArrayList { Rank(115, 114, 0, 2), Rank(114, 113, 115, 3) }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2026/12/01 00:00:00"), ("EndTime", "2026/12/31 23:59:59")),
                }),
                new VariousMaster(new ArrayList
                {
                    Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                    Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                }));
            var battle = BattleMasterData.CreateBattle(new[] { BattleMasterData.Soldier }, new[] { BattleMasterData.Soldier }, 20);

            var service = new RankMatchService();
            var userRankMatch = service.FindOrCreateUserRankMatchModel(20001);
            Assert.Equal(115u, userRankMatch.Rank);

            // Two wins: one star, then one more and one bonus star for the run: past the 2 of rank G.
            var tx = new StorableDaoTransaction();
            service.UpdateResult(battle, userRankMatch, true, service.FindRank(userRankMatch.Rank));
            service.UpdateResult(battle, userRankMatch, true, service.FindRank(userRankMatch.Rank));
            service.Store(userRankMatch, tx);
            ServerSession.Wait(tx.Commit());

            ServerSession.LoadPlayerData();
            service = new RankMatchService();
            var saved = service.FindOrCreateUserRankMatchModel(20001);
            Assert.Equal(114u, saved.Rank);
            Assert.Equal(1u, saved.StartNum);
            Assert.Equal(2u, saved.ContinuousWinNum);
            Assert.Contains(BattleMasterData.OpponentUserId, saved.OpponentUserIds);

            // A loss at a low rank takes no star but ends the run.
            tx = new StorableDaoTransaction();
            service.UpdateResult(battle, saved, false, service.FindRank(saved.Rank), service.FindRank(115));
            service.Store(saved, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            var afterLoss = new RankMatchService().FindOrCreateUserRankMatchModel(20001);
            Assert.Equal(1u, afterLoss.StartNum);
            Assert.Equal(0u, afterLoss.ContinuousWinNum);
        }
    }
}
