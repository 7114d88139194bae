using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Colosseum.Controller;
using Mana.GameComponent.Common;
using Mana.Tests.Services;
using TeldaRel.Transaction;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The colosseum scene as the main menu's switch reaches it (with its scene parameter), built by the start, over
    /// the server and realtime stand-ins.
    /// </summary>
    public class ColosseumSceneTests : System.IDisposable
    {
        public void Dispose()
        {
            ArenaScene.Leave();
        }

        /// <summary>A new player and the colosseum's master data: the season, the ranks, the event, the CPU of rank G.</summary>
        private static void NewPlayer()
        {
            PlayerServiceTests.NewInitializedPlayer();
            ColosseumScreenTests.LoadColosseumMasters();
            LoadSceneData();
        }

        /// <summary>
        /// What the scene reads beside the season and the event: the matching's settings, the rankings on the server,
        /// the ranking rewards, the CPU of rank G and the backgrounds; the realtime server with no rooms.
        /// </summary>
        internal static void LoadSceneData()
        {
            PhotonServer.Reset();
            ArenaScene.LoadSceneMasters();
            HeapManager.Put(new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                Row(("ID", 4L), ("Key", "STOP_CPU_MATCHING_RANK_ID"), ("Value", "100")),
                Row(("ID", 5L), ("Key", "BEGINNER_MATCHING_THRESHOLD_RANK_ID"), ("Value", "0")),
                Row(("ID", 6L), ("Key", "PVP_NUM_DIVIDE_RATE"), ("Value", "10")),
            }).CloneRaw());
            // The season's and the open league's rankings on the server.
            Mana.Service.Colosseum.RankingService.ResetProcessCache();
            SakashoServer.AddRanking(12, "rank_match_20001");
            SakashoServer.AddRanking(13, "event_30001_1");
            SakashoServer.AddRanking(14, "event_30001_2");
            HeapManager.Put(new RankMatchRewardMaster(new ArrayList
            {
                Row(("ID", 1L), ("RankMatchId", 20001L), ("MinOrder", 1L), ("MaxOrder", 100L), ("RankId", (long)Mana.Model.Config.SRANK_ID), ("CardIdList", "")),
            }).CloneRaw());
            HeapManager.Put(new RankMatchRewardIdDesignMaster(new ArrayList
            {
                Row(("ID", 1L), ("ColosseumSceneRankMatchButtonType", 0L), ("BattleSceneGardianFrameType", 0L), ("BattleSceneVsFrameType", 0L)),
            }).CloneRaw());
            HeapManager.Put(new TipsMaster(new ArrayList()).CloneRaw());
            HeapManager.Put(new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", true)) }).CloneRaw());
            HeapManager.Put(new PvpCpuMaster(new ArrayList
            {
                Row(("ID", 7L), ("BattleType", (long)Mana.Model.Battle.BattleType.RankBattle), ("BattleId", 0L), ("CpuName", "Colosseum CPU"), ("TitleId", 1L),
                    ("RankId", 115L), ("Rate", 1500L), ("AILogicType", (long)Mana.Model.Battle.AILogicType.Evaluation), ("AILogicId", 3L),
                    ("GuardianId", (long)Mana.Tests.Battle.BattleMasterData.GuardianId), ("CardIds", Enumerable.Repeat((object)(long)Mana.Tests.Battle.BattleMasterData.Giant, 30).ToList()), ("IsValid", true)),
            }).CloneRaw());
        }

        [Fact]
        public void Entry_TheMainMenusSwitch_TheSceneReachesItsMainStateWithTheSeasonAndTheOpenEvent()
        {
            NewPlayer();
            var root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam());

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal("main", root.GetComponentInChildren<Mana.GameComponent.Common.ManaStateMachine>().CurrentState.StateName);
            var scene = root.GetComponentInChildren<ColosseumSceneController>();
            Assert.Equal(115u, scene.RankMatchControlller.CurrentUserRankMatchModel.Rank);
            Assert.Equal(1u, scene.EventMatchController.CurrentEventLeagueModel.ID);
        }
    }
}
