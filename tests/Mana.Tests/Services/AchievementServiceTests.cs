using System.Collections.Generic;
using System.Linq;
using Mana.Repository.PlayerData;
using Mana.Service;
using MIDEFEN.Repository;
using Xunit;

namespace Mana.Tests.Services
{
    public class AchievementServiceTests
    {
        [Fact]
        public void Achievement_PrizeIsClaimedWithThePlayerDataInOneCommit()
        {
            PlayerServiceTests.NewInitializedPlayer();
            SakashoServer.Achievements.Add(new Dictionary<string, object>
            {
                ["key"] = "10",
                ["items"] = new List<object> { new Dictionary<string, object> { ["item_type"] = 1L, ["item_value"] = 100L, ["count"] = 50L } },
            });

            var prizes = ServerSession.Wait(new SakashoGetAchievementProcess().StartProcess());
            var prize = prizes.EntryList.Single();
            Assert.False(prize.IsReceived);
            Assert.Equal(50, prize.ItemList.Single().Count);

            var tx = new StorableClaimAchievementTransaction();
            new UserProfileService().GiveCoin(5, tx);
            tx.Register(new List<string> { prize.Key });
            Assert.Equal(new[] { "10" }, tx.AchievementKeys);
            ServerSession.Wait(tx.Commit());

            Assert.Equal(50, SakashoServer.Balances[100]);
            Assert.True(ServerSession.Wait(new SakashoGetAchievementProcess().StartProcess()).EntryList.Single().IsReceived);
            ServerSession.LoadPlayerData();
            Assert.Equal(5, new UserProfileService().GetUserProfileModel().CoinNum);

            // A prize is claimed once: the second claim is refused and its coins are not saved.
            tx = new StorableClaimAchievementTransaction();
            new UserProfileService().GiveCoin(5, tx);
            tx.Register(new List<string> { prize.Key });
            Assert.Throws<TeldaRel.Transaction.SakashoException>(() => ServerSession.Wait(tx.Commit()));
            ServerSession.LoadPlayerData();
            Assert.Equal(5, new UserProfileService().GetUserProfileModel().CoinNum);
        }
    }
}
