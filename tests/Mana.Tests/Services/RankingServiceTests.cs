using Mana.Model.Battle;
using Mana.Service.Colosseum;
using Xunit;

namespace Mana.Tests.Services
{
    public class RankingServiceTests
    {
        private static void PostScore(uint playerId, double score, string name)
        {
            SakashoServer.Login(playerId);
            ServerSession.Wait(new RankingService().SakashoUpdateRankingScore("rank_match_1", score,
                "{\"name\":\"" + name + "\",\"numWin\":3,\"numLose\":1,\"guardianId\":101}"));
        }

        [Fact]
        public void Ranking_ScoresPostedByPlayersAreRankedAroundSelfAndAtTheTop()
        {
            ServerSession.NewPlayer();
            RankingService.ResetProcessCache();
            SakashoServer.AddRanking(12, "rank_match_1");
            PostScore(200001, 1500, "Alice");
            PostScore(200002, 900, "Bob");

            SakashoServer.Login(200003);
            var service = new RankingService();
            var result = ServerSession.Wait(service.SakashoUpdateRankingScore("rank_match_1", 1200, "{\"name\":\"Carol\"}"));
            Assert.Equal(2, result.Rank);
            // A lower score later keeps the best one.
            result = ServerSession.Wait(service.SakashoUpdateRankingScore("rank_match_1", 100, "{\"name\":\"Carol\"}"));
            Assert.Equal(2, result.Rank);
            Assert.Equal(1200, result.Score);

            ServerSession.Wait(service.SakashoGetRanksAroundSelf("rank_match_1"));
            var around = service.GetRankingPage("rank_match_1");
            Assert.Equal(new[] { 200001, 200003, 200002 }, around.EntryList.ConvertAll(rank => rank.PlayerId));
            Assert.Equal(new[] { 1, 2, 3 }, around.EntryList.ConvertAll(rank => rank.Rank));

            ServerSession.Wait(service.SakashoGetTopRanksProcess("rank_match_1", BattleType.RankBattle));
            var top = service.GetTopRankingPage("rank_match_1");
            Assert.Equal(1500, top.EntryList[0].Score);
            Assert.Equal(3, top.EntryList.Count);
        }
    }
}
