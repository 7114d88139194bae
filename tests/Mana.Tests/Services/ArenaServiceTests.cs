using System;
using System.Linq;
using Mana.Repository.PlayerData;
using Mana.Service.Arena;
using MIDEFEN.Repository;
using Xunit;

namespace Mana.Tests.Services
{
    public class ArenaServiceTests
    {
        [Fact]
        public void Arena_EnterPickFinishRetire_SavedOnTheServer()
        {
            ServerSession.NewPlayer();
            var challenges = new UserArenaChallengeRepository();
            var history = new UserArenaChallengeHistoryRepository();
            var statistics = new UserArenaTotalStatisticsRepository();

            var tx = new StorableDaoTransaction();
            new EnterArenaService(challenges, new DateTime(2026, 12, 13, 10, 0, 0)).Execute(tx);
            new PickGuardianService(challenges, statistics, 201).Execute(tx);
            new PickCardService(challenges, 1001).Execute(tx);
            new PickCardService(challenges, 1002).Execute(tx);
            challenges.UpdateWinOrLoseCount(true, tx);
            challenges.UpdateWinOrLoseCount(true, tx);
            challenges.UpdateWinOrLoseCount(false, tx);
            ServerSession.Wait(tx.Commit());

            // A later start reads the run back from the server.
            ServerSession.LoadPlayerData();
            var run = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.True(run.IsEntered);
            Assert.Equal(201u, run.GuardianId);
            Assert.Equal(new uint[] { 1001, 1002 }, run.CardIds);
            Assert.Equal(2, run.WinCount);
            Assert.Equal(1, run.LoseCount);

            // The repositories of the next scene read the tables as loaded.
            challenges = new UserArenaChallengeRepository();
            history = new UserArenaChallengeHistoryRepository();
            statistics = new UserArenaTotalStatisticsRepository();
            tx = new StorableDaoTransaction();
            new FinishArenaService(challenges, history, statistics).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            Assert.False(new UserArenaChallengeRepository().CreateSingleOrDefault().IsEntered);
            var past = new UserArenaChallengeHistoryRepository().CreateAll().Single();
            Assert.Equal(2, past.WinCount);
            Assert.Equal(new uint[] { 1001, 1002 }, past.CardIds);
            var total = new UserArenaTotalStatisticsRepository().CreateSingle();
            Assert.Equal(1, total.EntryCount);
            Assert.Equal(2, total.MaxWinCount);
            Assert.Equal(1, total.GuardianChoiceCount201);

            // A new run, then retire: the run is kept as retired.
            challenges = new UserArenaChallengeRepository();
            tx = new StorableDaoTransaction();
            new EnterArenaService(challenges, new DateTime(2026, 12, 14, 10, 0, 0)).Execute(tx);
            new RetireArenaService(challenges).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            var retired = new UserArenaChallengeRepository().CreateSingleOrDefault();
            Assert.True(retired.IsRetired);
            Assert.Equal(0, retired.WinCount);
        }
    }
}
