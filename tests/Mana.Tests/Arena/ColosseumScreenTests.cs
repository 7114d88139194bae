using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Colosseum.UI;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.EventMatch;
using Mana.Service.Colosseum;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The colosseum screens that stand in the build, as the scene joins them, over the server stand-in.
    /// </summary>
    public class ColosseumScreenTests
    {
        private static readonly System.DateTime s_now = new System.DateTime(2026, 12, 13, 10, 0, 0);
        private const uint _EventId = 30001;

        private static IDictionary Row(params (string Key, object Value)[] fields)
        {
            return ArenaMasterData.Row(fields);
        }

        /// <summary>
        /// A rank match season with its first rank (G, 115), and a three-losses-end event open now for that rank.
        /// </summary>
        private static void LoadColosseumMasters()
        {
            HeapManager.Put(new RankMaster(new ArrayList
            {
                Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
            }).CloneRaw());
            HeapManager.Put(new RankMatchMaster(new ArrayList
            {
                Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2026/12/01 00:00:00"), ("EndTime", "2026/12/31 23:59:59")),
            }).CloneRaw());
            HeapManager.Put(new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
            }).CloneRaw());
            HeapManager.Put(new EventMatchMaster(new ArrayList
            {
                Row(("ID", (long)_EventId), ("EventMatchType", (long)EventMatchType.THREE_TIMES_LOSE_END)),
            }).CloneRaw());
            HeapManager.Put(new EventLeagueMaster(new ArrayList
            {
                Row(("ID", 1L), ("EventID", (long)_EventId), ("UniqueKey", "event_30001_1"), ("StartTime", "2026/12/10 00:00:00"),
                    ("EndTime", "2026/12/20 00:00:00"), ("RequireRankIDs", new List<object> { 115L })),
            }).CloneRaw());
            HeapManager.Put(new EventRewardMaster(new ArrayList()).CloneRaw());
        }

        /// <summary>The player joins the event and loses this many times, saved as the result screens save them.</summary>
        private static void PlayEventMatch(int losses)
        {
            var service = new EventMatchService();
            var userRankMatch = new RankMatchService().CurrentUserRankMatch(s_now);
            var model = service.CreateUserEventMatchModel(s_now, userRankMatch);
            for (int i = 0; i < losses; i++)
            {
                service.ProcessWinLose(false, model);
            }
            var tx = new StorableDaoTransaction();
            service.Store(model, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
        }

        private static ColosseumMainContainer OpenMain(out ModalWindowManager modals, out EventMatchService service)
        {
            var folder = System.IO.Directory.CreateTempSubdirectory("colosseum-scene").FullName;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Texts"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Texts", "Japanese.json"), "{}");
            Resources.RootPath = folder;
            SceneWiring wiring = null;
            // The scene's modal window manager holds the window prefabs, each named as its class.
            wiring = new SceneWiring()
                .Override("ModalWindowManager._modalWindowPrefabList", go => new List<GameObject> { wiring.BuildPrefab(typeof(EventMatchRetryModalWindow)) });
            modals = wiring.Build<ModalWindowManager>("ModalWindowManager");
            modals.Initialize();
            var main = wiring.Build<ColosseumMainContainer>("ColosseumMainContainer");
            service = new EventMatchService();
            main.Initialize(modals, service);
            // What the scene shows on the main screen: the current event and the player's record in it.
            main.Show(PvPViewState.MatchMode.None, service.CurrentEventMatch(s_now), service.GetCurrentUserEventMatch(s_now));
            return main;
        }

        [Fact]
        public void EventMatch_ThreeLossesInAThreeLossesEndEvent_OpensTheRetryWindowInsteadOfTheMatch()
        {
            PlayerServiceTests.NewInitializedPlayer();
            LoadColosseumMasters();
            PlayEventMatch(3);
            Assert.Equal(3u, new EventMatchService().GetCurrentUserEventMatch(s_now).LoseNum);

            ModalWindowManager modals;
            EventMatchService service;
            var main = OpenMain(out modals, out service);
            int entered = 0;
            main.onEventMatchClicked += mode => entered++;
            main.OnEventMatchClicked();
            EngineLoop.RunFrames(10);

            Assert.Equal(0, entered);
            Assert.True(modals.GetComponentInChildren<EventMatchRetryModalWindow>(true).IsOpen);
        }

        [Fact]
        public void EventMatch_TwoLosses_EntersTheEventMatch()
        {
            PlayerServiceTests.NewInitializedPlayer();
            LoadColosseumMasters();
            PlayEventMatch(2);

            ModalWindowManager modals;
            EventMatchService service;
            var main = OpenMain(out modals, out service);
            var modes = new List<PvPViewState.MatchMode>();
            main.onEventMatchClicked += modes.Add;
            main.OnEventMatchClicked();
            EngineLoop.RunFrames(10);

            Assert.Equal(new[] { PvPViewState.MatchMode.EventMatch }, modes);
            Assert.Null(modals.GetComponentInChildren<EventMatchRetryModalWindow>(true));
        }
    }
}
