using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Dao.MasterData;
using Mana.Model.Story;
using Mana.Repository.PlayerData;
using Mana.Service.Battle.StoryBattle;
using Mana.Service.Story.Battle;
using MIDEFEN.Repository;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Services
{
    public class StoryServiceTests
    {
        private const string Start = "2017/01/01 00:00:00";
        private const string End = "2099/12/31 23:59:59";

        /// <summary>
        /// Only id, world and display order vary; the dates span Start to End, and with no lock
        /// stages a stage waits on nothing.
        /// </summary>
        private static IDictionary Stage(uint id, uint worldId, int order)
        {
            return Row(("ID", (long)id), ("WorldId", (long)worldId), ("CpuBattleId", 0L), ("DisplayOrder", (long)order), ("StartDate", Start),
                ("EndDate", End), ("InfoImageId", 0L), ("LockConditionStageIds", new List<object>()), ("LoseCharacterId", 0L),
                ("WinCharacterId", 0L), ("RewardItemId1", 0L), ("RewardItemId2", 0L), ("RewardNum1", 0L), ("RewardNum2", 0L),
                ("RewardType1", 0L), ("RewardType2", 0L), ("StageType", 1L), ("StageTypeDescription", ""));
        }

        /// <summary>
        /// The ids in lockedBy become LockConditionWorldIds, so World(2, 1, 1) is world 2 of
        /// episode 1, waiting on world 1.
        /// </summary>
        private static IDictionary World(uint id, uint episodeId, params long[] lockedBy)
        {
            return Row(("ID", (long)id), ("EpisodeId", (long)episodeId), ("DisplayOrder", (long)id), ("StartDate", Start), ("EndDate", End),
                ("ImageId", 0L), ("BgmName", ""), ("LockConditionWorldIds", new List<object>(Array.ConvertAll(lockedBy, x => (object)x))));
        }

        /// <summary>
        /// Episode(2, 1) lists episode 1 in LockConditionEpisodeIds, so clearing episode 1 is what
        /// releases episode 2.
        /// </summary>
        private static IDictionary Episode(uint id, params long[] lockedBy)
        {
            return Row(("ID", (long)id), ("DisplayOrder", (long)id), ("StartDate", Start), ("EndDate", End), ("ImageId", 0L), ("IsEvent", false),
                ("LockConditionEpisodeIds", new List<object>(Array.ConvertAll(lockedBy, x => (object)x))));
        }

        [Fact]
        public void Story_StartAndBattleResult_ClearStagesThenTheWorld()
        {
            // Episode 1: world 1 (stages 11 and 12), world 2 opened by world 1. Episode 2 is opened by episode 1.
            PlayerServiceTests.NewInitializedPlayer(
                new StoryEpisodeMaster(new ArrayList { Episode(1), Episode(2, 1) }),
                new StoryWorldMaster(new ArrayList { World(1, 1), World(2, 1, 1), World(3, 2) }),
                new StoryStageMaster(new ArrayList { Stage(11, 1, 1), Stage(12, 1, 2), Stage(21, 2, 1), Stage(31, 3, 1) }));
            // This is the clear time given to every result call, inside the Start to End span of
            // all the rows.
            var now = new DateTime(2026, 12, 13, 12, 0, 0);

            var tx = new StorableDaoTransaction();
            // Starting stage 11 also marks its world, world 1, Playing, as the two asserts after
            // the commit show.
            new BattleStoryStartService().StoreStoryBattleStart(tx, 11);
            ServerSession.Wait(tx.Commit());
            var progress = new UserStoryProgressRepository();
            Assert.Equal(StoryProgress.Playing, progress.CreateByTarget(11, StoryTargetType.Stage).Progress);
            Assert.Equal(StoryProgress.Playing, progress.CreateByTarget(1, StoryTargetType.World).Progress);

            // A lost battle stores nothing.
            tx = new StorableDaoTransaction();
            // The loss and the two wins share one transaction; the loss adds nothing to it.
            var lost = new BattleStoryResultService().StoreBattleStageClear(tx, false, 11, now);
            Assert.False(lost.IsStageFirstCleared);

            var first = new BattleStoryResultService().StoreBattleStageClear(tx, true, 11, now);
            Assert.True(first.IsStageFirstCleared);
            Assert.False(first.IsWorldFristCleared);
            // Stage 12 is world 1's last stage; with stage 11 won earlier in the same transaction,
            // world 1 is first cleared and world 2 (waiting on world 1) is released. Episode 2 is
            // not released yet, so the id is 0.
            var last = new BattleStoryResultService().StoreBattleStageClear(tx, true, 12, now);
            ServerSession.Wait(tx.Commit());
            Assert.True(last.IsWorldFristCleared);
            Assert.Equal(new List<uint> { 2 }, last.GetReleaseWorldIdList());
            Assert.Equal(0u, last.GetReleaseEpisodeId());

            // World 2 cleared too: episode 1 is complete and opens episode 2.
            tx = new StorableDaoTransaction();
            // Stage 21 is world 2's only stage, so both worlds of episode 1 are now cleared.
            var episodeDone = new BattleStoryResultService().StoreBattleStageClear(tx, true, 21, now);
            ServerSession.Wait(tx.Commit());
            Assert.Equal(2u, episodeDone.GetReleaseEpisodeId());

            // A fresh read from the server shows that the committed clears persist.
            ServerSession.LoadPlayerData();
            progress = new UserStoryProgressRepository();
            Assert.True(progress.IsCleared(1, StoryTargetType.World));
            Assert.True(progress.IsAllCleared(new uint[] { 11, 12, 21 }, StoryTargetType.Stage));
            // Clearing a stage again is no first clear.
            Assert.False(new BattleStoryResultService().StoreBattleStageClear(new StorableDaoTransaction(), true, 11, now).IsStageFirstCleared);
        }
    }
}
