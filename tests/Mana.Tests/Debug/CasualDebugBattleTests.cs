/*
 * Tests that the casual scene's debug menu, given an NPC id, switches to the battle scene with a
 * free CPU battle parameter built from the player's saved deck and that NPC's master row.
 * CpuAndRankMasters supplies the casual tables with a single CPU row. The test creates the player
 * over those tables, saves a 30-card deck and reloads player data. It then records scene loads
 * instead of building them and reads the parameter the switch hands over.
 */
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

        /// <summary>The CPU player beside what the casual scene reads.</summary>
        private static TeldaRel.Transaction.Dao[] CpuAndRankMasters()
        {
            // Any PvpCpuMaster table from the casual masters is dropped, so the only CPU table is
            // the one added below.
            var masters = Mana.Tests.Deck.CasualSceneTests.CasualMasters(Row(("ID", 7L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0"))).Where(table => !(table is PvpCpuMaster)).ToList();
            // The CPU row's values (id NpcId, thirty Giants, Evaluation logic with id 3, rank 114,
            // the name) are the ones the parameter assertions check.
            masters.Add(new PvpCpuMaster(new ArrayList
            {
                Row(("ID", (long)NpcId), ("CpuName", "Debug CPU"), ("TitleId", 2L), ("RankId", 114L), ("Rate", 1500L),
                    ("AILogicType", (long)AILogicType.Evaluation), ("AILogicId", 3L), ("GuardianId", (long)BattleMasterData.GuardianId),
                    ("CardIds", Enumerable.Repeat((object)(long)BattleMasterData.Giant, 30).ToList()), ("IsValid", true)),
            }));
            return masters.ToArray();
        }

        [Fact]
        public void CasualSceneDebugMenu_NpcId_SwitchesToACpuBattleAgainstThatNpc()
        {
            uint playerId = PlayerServiceTests.NewInitializedPlayer(CpuAndRankMasters());
            // A full deck (the initial deck has three cards).
            var tx = new StorableDaoTransaction();
            // The parameter's own card ids must equal this list, which shows that the battle takes
            // the saved deck.
            var soldiers = Enumerable.Repeat(BattleMasterData.Soldier, 30).ToList();
            new SaveDeckService(new UserDeck(0, "Soldiers", 1, BattleMasterData.GuardianId, soldiers), new DeckService()).Execute(tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();

            var loaded = new List<string>();
            // Loads are only recorded, so the battle scene is not built and the switch's parameter
            // stays for the read below.
            SceneManager.SceneLoader = loaded.Add;
            try
            {
                CasualDebug menu = CasualDebugMenuTests.BuildCasualScene();
                EngineLoop.RunFrames(2);

                DebugMenuTaps.Tap(menu, "NpcId", NpcId.ToString());

                // Exactly one load, and it is the battle scene.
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
                // Runs even when an assertion fails, so the recording loader does not carry over
                // into later tests.
                SceneManager.SceneLoader = null;
            }
        }
    }
}
