using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.SceneParameter;
using Mana.Service.Deck;
using Mana.Service.Deck.Logic;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Debug
{
    /// <summary>
    /// The casual scene's debug menu starting a battle against a CPU player of the master data (NpcId), with the
    /// player's first full deck.
    /// </summary>
    public class CasualDebugBattleTests
    {
        private const uint NpcId = 7;

        /// <summary>The CPU player, and the ranks and rank match the player's own rank is read from.</summary>
        private static TeldaRel.Transaction.Dao[] CpuAndRankMasters()
        {
            return new TeldaRel.Transaction.Dao[]
            {
                new PvpCpuMaster(new ArrayList
                {
                    Row(("ID", (long)NpcId), ("CpuName", "Debug CPU"), ("TitleId", 2L), ("RankId", 114L), ("Rate", 1500L),
                        ("AILogicType", (long)AILogicType.Evaluation), ("AILogicId", 3L), ("GuardianId", (long)BattleMasterData.GuardianId),
                        ("CardIds", Enumerable.Repeat((object)(long)BattleMasterData.Giant, 30).ToList()), ("IsValid", true)),
                }),
                new RankMaster(new ArrayList
                {
                    Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                    Row(("ID", 114L), ("NextRankId", 113L), ("PreviousRankId", 115L), ("StarBaseNum", 3L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2000/01/01 00:00:00"), ("EndTime", "2099/12/31 23:59:59")),
                }),
                new VariousMaster(new ArrayList
                {
                    Row(("ID", 1L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                }),
            };
        }

        [Fact]
        public void CasualSceneDebugMenu_NpcId_SwitchesToACpuBattleAgainstThatNpc()
        {
            uint playerId = PlayerServiceTests.NewInitializedPlayer(CpuAndRankMasters());
            // A full deck (the initial deck has three cards).
            var tx = new StorableDaoTransaction();
            var soldiers = Enumerable.Repeat(BattleMasterData.Soldier, 30).ToList();
            new SaveDeckService(new UserDeck(0, "Soldiers", 1, BattleMasterData.GuardianId, soldiers), new DeckService()).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();

            var loaded = new List<string>();
            SceneManager.SceneLoader = loaded.Add;
            try
            {
                CasualDebug menu = CasualDebugMenuTests.BuildCasualScene();
                EngineLoop.RunFrames(2);

                DebugMenuTaps.Tap(menu, "NpcId", NpcId.ToString());

                Assert.Equal(new[] { "BattleScene" }, loaded);
                var param = (BattleSceneParam)TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
                Assert.True(param.ForceCPUMode);
                Assert.Equal(BattleType.FreeBattle, param.Type);
                Assert.Equal(playerId, param.SelfUserId);
                Assert.Equal(soldiers, param.SelfCardIds);
                Assert.Equal(Enumerable.Repeat(BattleMasterData.Giant, 30), param.OpponentCardIds);
                Assert.Equal("Debug CPU", param.OpponentUserName);
                Assert.Equal(114u, param.OpponentRankId);
                Assert.Equal(115u, param.SelfRankId);
                Assert.Equal(AILogicType.Evaluation, param.AILogicType);
                Assert.Equal(3u, param.AILogicId);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                SceneManager.SceneLoader = null;
            }
        }
    }
}
