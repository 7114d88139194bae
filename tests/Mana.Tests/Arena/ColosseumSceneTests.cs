using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Colosseum.Controller;
using Mana.GameComponent.Common;
using Mana.Tests.Services;
using UnityEngine;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Matching;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Model.SceneParameter;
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

        /// <summary>The new player's first deck holds these four times.</summary>
        private static readonly uint[] FirstDeck = { Mana.Tests.Battle.BattleMasterData.Soldier, Mana.Tests.Battle.BattleMasterData.Soldier, Mana.Tests.Battle.BattleMasterData.Giant };

        /// <summary>A banned card (its status says so): a deck holding it may not enter a match.</summary>
        private const uint _Outlaw = 1090;

        /// <summary>
        /// The master tables the server holds: the services' (the new player's first deck: Soldier, Soldier, Giant four times),
        /// a second first deck with the banned Outlaw, the second attacker's bonus card, the colosseum's (season, ranks, event) and what the scene reads
        /// beside them (the matching's settings, the realtime server, the ranking rewards, the CPUs of rank G and of
        /// the event, the backgrounds); a table given in <paramref name="replacing"/> takes the place of its type's.
        /// </summary>
        internal static List<TeldaRel.Transaction.Dao> Masters(params TeldaRel.Transaction.Dao[] replacing)
        {
            var tables = Mana.Tests.Services.ServicesMasterData.Tables();
            var statuses = tables.OfType<CardStatusMaster>().Single();
            var statusRows = new ArrayList(statuses.ToDict().Values.Cast<object>().ToList());
            var banned = new Hashtable((IDictionary)statusRows.Cast<IDictionary>().First(r => System.Convert.ToInt64(r["ID"]) == 101L)) { ["ID"] = 190L, ["IsBanned"] = 1L };
            statusRows.Add(banned);
            var cardRows = new ArrayList(tables.OfType<CardMaster>().Single().ToDict().Values.Cast<object>().ToList());
            var outlaw = new Hashtable((IDictionary)cardRows[0]) { ["ID"] = (long)_Outlaw, ["CardStatusId"] = 190L };
            cardRows.Add(outlaw);
            // The bonus card of the side attacking second (a bolt here).
            cardRows.Add(new Hashtable((IDictionary)cardRows[0]) { ["ID"] = (long)Mana.Tests.BattleScene.BattleScene.BonusCardId, ["CardStatusId"] = 201L });
            tables.RemoveAll(t => t is CardStatusMaster || t is CardMaster || t is InitDeckMaster);
            tables.Add(new CardStatusMaster(statusRows));
            tables.Add(new CardMaster(cardRows));
            tables.Add(new InitDeckMaster(new ArrayList
            {
                Row(("ID", 1L), ("AllianceId", 1L), ("GuardianId", (long)Mana.Tests.Battle.BattleMasterData.GuardianId),
                    ("CardIds", Enumerable.Repeat(FirstDeck, 4).SelectMany(cards => cards).Select(id => (object)(long)id).ToList())),
                Row(("ID", 2L), ("AllianceId", 1L), ("GuardianId", (long)Mana.Tests.Battle.BattleMasterData.GuardianId),
                    ("CardIds", new List<object> { (long)Mana.Tests.Battle.BattleMasterData.Soldier, (long)_Outlaw })),
            }));
            tables.AddRange(ColosseumScreenTests.ColosseumMasters());
            tables.Add(Various("0"));
            tables.Add(new MultiplayServerMaster(new ArrayList
            {
                Row(("ID", 1L), ("SakashoGameId", SakashoLoginSetting.SakashoGameId), ("MultiplayServerAppId", "mana-app")),
            }));
            tables.Add(new TutorialBattleAnimationMaster(new ArrayList()));
            tables.Add(new BannerMaster(new ArrayList()));
            tables.Add(new RankMatchRewardMaster(new ArrayList
            {
                Row(("ID", 1L), ("RankMatchId", 20001L), ("MinOrder", 1L), ("MaxOrder", 100L), ("RankId", (long)Mana.Model.Config.SRANK_ID), ("CardIdList", "")),
            }));
            tables.Add(new RankMatchRewardIdDesignMaster(new ArrayList
            {
                Row(("ID", 1L), ("ColosseumSceneRankMatchButtonType", 0L), ("BattleSceneGardianFrameType", 0L), ("BattleSceneVsFrameType", 0L)),
            }));
            tables.Add(new TipsMaster(new ArrayList()));
            tables.Add(new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", true)) }));
            var cpuDeck = Enumerable.Repeat((object)(long)Mana.Tests.Battle.BattleMasterData.Giant, 30).ToList();
            tables.Add(new PvpCpuMaster(new ArrayList
            {
                // The rank match's CPU of rank G holds four cards, the most an opening hand takes: its empty deck soon hurts it.
                Row(("ID", 7L), ("BattleType", (long)Mana.Model.Battle.BattleType.RankBattle), ("BattleId", 0L), ("CpuName", "Colosseum CPU"), ("TitleId", 1L),
                    ("RankId", 115L), ("Rate", 1500L), ("AILogicType", (long)Mana.Model.Battle.AILogicType.Evaluation), ("AILogicId", 3L),
                    ("GuardianId", (long)Mana.Tests.Battle.BattleMasterData.GuardianId), ("CardIds", cpuDeck.Take(4).ToList()), ("IsValid", true)),
                Row(("ID", 8L), ("BattleType", (long)Mana.Model.Battle.BattleType.EventBattle), ("BattleId", (long)ColosseumScreenTests.EventId), ("CpuName", "Event CPU"), ("TitleId", 1L),
                    ("RankId", 115L), ("Rate", 1500L), ("AILogicType", (long)Mana.Model.Battle.AILogicType.Evaluation), ("AILogicId", 3L),
                    ("GuardianId", (long)Mana.Tests.Battle.BattleMasterData.GuardianId), ("CardIds", cpuDeck), ("IsValid", true)),
            }));
            tables.RemoveAll(t => replacing.Any(r => r.GetType() == t.GetType()));
            tables.AddRange(replacing);
            return tables;
        }

        /// <summary>
        /// The game's settings: the matching's (beginners, the players whose best rank is this one or lower, wait only a
        /// short time and meet only the CPU; "0": rank G), the stars and the events', the main menu's beginner banner's.
        /// </summary>
        internal static VariousMaster Various(string beginnerThresholdRankId)
        {
            return new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                Row(("ID", 4L), ("Key", "STOP_CPU_MATCHING_RANK_ID"), ("Value", "100")),
                Row(("ID", 5L), ("Key", "BEGINNER_MATCHING_THRESHOLD_RANK_ID"), ("Value", beginnerThresholdRankId)),
                Row(("ID", 6L), ("Key", "PVP_NUM_DIVIDE_RATE"), ("Value", "10")),
                Row(("ID", 7L), ("Key", "DENIED_ACCESS_PVP"), ("Value", "NO")),
                Row(("ID", 8L), ("Key", "MAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSV"), ("Value", "")),
            });
        }

        /// <summary>
        /// A new player through the title's steps with the master tables above on the server, the season's and the
        /// open league's rankings on the server; the realtime server with no rooms.
        /// </summary>
        internal static uint NewPlayer(params TeldaRel.Transaction.Dao[] replacing)
        {
            uint playerId = ServerSession.NewPlayer(Masters(replacing));
            // The server's clock on the day the seasons and leagues above are dated around (10:00 JST, 13 December 2026).
            SakashoServer.Now = new System.DateTime(2026, 12, 13, 1, 0, 0, System.DateTimeKind.Utc);
            PhotonServer.Reset();
            Mana.Service.Colosseum.RankingService.ResetProcessCache();
            SakashoServer.AddRanking(12, "rank_match_20001");
            SakashoServer.AddRanking(13, "event_30001_1");
            SakashoServer.AddRanking(14, "event_30001_2");
            return playerId;
        }

        [Fact]
        public void Entry_TheMainMenusSwitch_TheSceneReachesItsMainStateWithTheSeasonAndTheOpenEvent_ItsTutorialOnTheFirstEntryOnly()
        {
            // The open league's reward for places 1 to 100.
            NewPlayer(new EventRewardMaster(new ArrayList { Row(("ID", 1L), ("EventId", 1L), ("MinOrder", 1L), ("MaxOrder", 100L), ("CardIdList", "")) }));
            Mana.Tests.Menu.MainMenuSceneTests.NewDevice();
            // The colosseum's tutorial rows are those of animation id 3.
            Mana.Tests.Menu.ScreenTutorial.Give(3, Mana.Model.Tutorial.TutorialEventTrigger.ColosseumFirstLanding);
            var root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam());

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal("main", root.GetComponentInChildren<Mana.GameComponent.Common.ManaStateMachine>().CurrentState.StateName);
            var scene = root.GetComponentInChildren<ColosseumSceneController>();
            Assert.Equal(115u, scene.RankMatchControlller.CurrentUserRankMatchModel.Rank);
            Assert.Equal(1u, scene.EventMatchController.CurrentEventLeagueModel.ID);
            // The event's ranking names the places of the next reward (the player is not ranked yet).
            Assert.Equal("1位～100位", ArenaScene.Field<UnityEngine.UI.Text>(root.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Ranking.EventMatchRankingContainer>(true), "_nextRankNumText").text);
            // The tutorial over the main screen; the event's opening cut-in (shown once) follows once it is tapped through.
            Assert.True(scene.NeedShowBegginingBanner());
            Mana.Tests.Menu.ScreenTutorial.TapThrough(scene.TutorialController);
            Assert.False(scene.NeedShowBegginingBanner());

            root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam());
            Mana.Tests.Menu.ScreenTutorial.AssertNotShown(root.GetComponentInChildren<ColosseumSceneController>().TutorialController);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());

            // The main screen's mission button: the mission page, its main tab lists the player's missions; a mission's hint opens its window.
            root.GetComponentInChildren<ColosseumMainContainer>(true).OnMissionClicked();
            EngineLoop.RunFrames(10);
            var missions = root.GetComponentInChildren<Mana.GameComponent.Gacha.UI.MissionContentContainer>(true);
            ArenaScene.Field<List<Mana.GameComponent.Gacha.UI.MissionTab>>(missions, "_missionTabList")[Mana.GameComponent.Mission.Controller.MissionController.TAB_RIGHT].OnTabClick();
            EngineLoop.RunFrames(10);
            missions.GetComponentsInChildren<Mana.GameComponent.Gacha.UI.MissionListContainer>(true).First(row => row.gameObject.activeSelf).OnClickAdviceButton();
            EngineLoop.RunFrames(5);
            Assert.True(root.GetComponentInChildren<Mana.GameComponent.Mission.UI.MissionAdviceModalWindow>(true).IsOpen);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
        }

        /// <summary>
        /// The player's taps on the deck select screen: the deck of this id (its frame), Yes on the confirm window;
        /// then no one else looks for a match, and the matching falls back to its CPU: the battle handed over.
        /// </summary>
        internal static BattleSceneParam ChooseDeckAndMatch(GameObject root, long deckId)
        {
            int battles = ArenaScene.Battles.Count;
            ChooseDeck(root, deckId);
            EngineLoop.RunUntil(() => root.GetComponentInChildren<CommonMatchingModalWindow>(true)?.IsOpen == true, 300);
            Assert.True(root.GetComponentInChildren<CommonMatchingModalWindow>(true).gameObject.activeInHierarchy);
            EngineLoop.RunUntil(() => ArenaScene.Battles.Count > battles, 1500);
            Assert.True(ArenaScene.Battles.Count > battles, "no battle: " + ArenaScene.Errors());
            EngineLoop.RunFrames(5);
            return ArenaScene.Battles.Last();
        }

        /// <summary>The player's taps on the deck select screen: the deck of this id (its frame), Yes on the confirm window.</summary>
        private static void ChooseDeck(GameObject root, long deckId)
        {
            root.GetComponentsInChildren<DeckBaseContainer>(true).First(c => c.GetDeck() != null && c.GetDeck().ID == deckId).OnFrameClicked();
            var confirm = root.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            Assert.True(confirm != null && confirm.IsOpen && confirm.gameObject.activeInHierarchy, "no confirm window: " + ArenaScene.Errors());
            confirm.ClickYesButton();
        }

        /// <summary>
        /// The battle handed over played to this result, registered as the battle's result does it (the result helper
        /// of its type: the user's rank or event match, missions, the ranking score, in one transaction).
        /// </summary>
        internal static void RegisterResult(BattleSceneParam battle, bool isWin)
        {
            var battleInfo = new Mana.Model.Battle.BattleInfo();
            battleInfo.InitializeBattleDataByBattleInitParam(new Mana.Service.BattleInitParamService().CreateBattleInitParam(battle));
            ServerSession.Wait(new BattleResultSender().StartResultSeq(battleInfo, isWin,
                Mana.Framework.GameComponent.GameSingleton<Mana.TimeManager>.Instance.GetCurrentJSTTime()));
        }

        [Fact]
        public void RankMatch_TheBannedDeckRefused_TheCpuFallbackHandsTheDeckToTheBattle_AWinThenALossRegistered()
        {
            NewPlayer();
            var root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam());
            root.GetComponentInChildren<ColosseumMainContainer>(true).OnRankMatchClicked();
            EngineLoop.RunFrames(30);

            // The deck with the banned card first: refused, its card named, no confirm.
            root.GetComponentsInChildren<DeckBaseContainer>(true).First(c => c.GetDeck() != null && c.GetDeck().ID == 2).OnFrameClicked();
            var banList = root.GetComponentInChildren<Mana.GameComponent.Deck.UI.Modal.DeckBanCardListModalWindow>(true);
            Assert.True(banList.IsOpen && banList.gameObject.activeInHierarchy);
            var confirm = root.GetComponentInChildren<ConfirmDeckModalWindow>(true);
            Assert.True(confirm == null || !confirm.IsOpen);

            // The first deck: the new player's rank G lets the matching give up soon, and the CPU of rank G comes.
            var battle = ChooseDeckAndMatch(root, 1);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal("BattleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(Mana.Model.Battle.BattleType.RankBattle, battle.Type);
            Assert.Equal(Enumerable.Repeat(FirstDeck, 4).SelectMany(cards => cards), battle.SelfCardIds);
            Assert.Equal(0u, battle.OpponentUserId);
            Assert.Equal(Enumerable.Repeat(Mana.Tests.Battle.BattleMasterData.Giant, 4), battle.OpponentCardIds);

            // The battle handed over, built by the start and played on the screen's handlers to a win; its result
            // modal tapped: the battle's result registers it (one of rank G's two stars) and shows the rank match's result.
            var scene = Mana.Tests.BattleScene.BattleScene.Switch(battle);
            var rankResult = scene.PlayToResult<Mana.GameComponent.Battle.UI.Result.RankMatchBattleResultModal>();
            Assert.True(rankResult != null && EngineLoop.Exceptions.Count == 0, scene.StateName + " " + ArenaScene.Errors());
            Assert.True(scene.BattleInfo.OpponentUser.IsDead());
            // The battle's sub title names the player's rank.
            Assert.Equal("ランク" + new Mana.Service.Colosseum.RankMatchService().FindRank(115).RankName,
                ArenaScene.Field<UnityEngine.UI.Text>(ArenaScene.Field<object>(scene.UI.GetOpeningController(), "_backgroundNameContainer"), "_stageNameText").text);

            // Again (the result's "again": the deck select), a loss keeps the star.
            root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam(ColosseumSceneParam.State.RankDeck));
            Assert.Equal((1u, 1u), (RankMatch(root).WinNum, RankMatch(root).StartNum));
            RegisterResult(ChooseDeckAndMatch(root, 1), false);
            root = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam());

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var rankMatch = RankMatch(root);
            Assert.Equal((115u, 1u, 1u, 1u), (rankMatch.Rank, rankMatch.WinNum, rankMatch.LoseNum, rankMatch.StartNum));
        }

        [Fact]
        public void RankMatch_TwoDevices_FindEachOtherOverTheRealtimeServer_EachBattleNamesTheOther()
        {
            // No beginners (no rank below G): the matching looks for another player.
            uint self = NewPlayer(Various("116"));
            PhotonNetwork.Client = new PhotonClient();
            var first = ArenaScene.Enter(Scenes.Colosseum, new ColosseumSceneParam(ColosseumSceneParam.State.RankDeck));
            ChooseDeck(first, 1);
            EngineLoop.RunFrames(10);
            // No one looks for a rank match yet: the first device's room waits in the rank match lobby.
            var room = PhotonServer.Rooms.Single();
            Assert.Equal(1, room.playerCount);

            // The second device, another player with its own connection (this process holds one player's data: its
            // profile now names the rival, as the other player's would): the main screen's rank match, the same deck.
            var rival = new Mana.Service.UserProfileService().CreateCurrentUserProfile().UserProfileModel;
            var tx = new MIDEFEN.Repository.StorableDaoTransaction();
            new Mana.Repository.PlayerData.UserProfileRepository().Store(new Mana.Model.PlayerData.UserProfileModel(rival.ID, "Rival", rival.TitleID, self + 1,
                0, 0, 0, false, false, false, 0, 0, rival.RegisteredDateTime, "", "", true), tx);
            ServerSession.Wait(tx.Commit());
            var second = SecondDevice(new PhotonClient(), first);
            second.GetComponentInChildren<ColosseumMainContainer>(true).OnRankMatchClicked();
            EngineLoop.RunFrames(30);
            ChooseDeck(second, 1);

            // They meet in the first device's room; each goes on to a rank battle against the other player.
            EngineLoop.RunUntil(() => ArenaScene.Battles.Count == 2, 300);
            Assert.True(ArenaScene.Battles.Count == 2 && EngineLoop.Exceptions.Count == 0, "no battles: " + ArenaScene.Errors());
            Assert.Equal(2, room.playerCount);
            Assert.All(ArenaScene.Battles, battle => Assert.Equal((Mana.Model.Battle.BattleType.RankBattle, false), (battle.Type, battle.ForceCPUMode)));
            Assert.Equal(new[] { (self, self + 1, "Rival"), (self + 1, self, "") },
                ArenaScene.Battles.Select(battle => (battle.SelfUserId, battle.OpponentUserId, battle.OpponentUserName)).OrderBy(b => b.Item1).ToArray());
        }

        /// <summary>
        /// A second device in this process: the colosseum scene built by the start with its realtime connection current
        /// (the first device's network object out of sight: each device finds only its own), its controller started
        /// as its root starts it (the scene singleton would find the first device's); both devices' objects kept when
        /// one of them loads the battle (this process has one engine scene for both).
        /// </summary>
        private static GameObject SecondDevice(PhotonClient connection, GameObject first)
        {
            PhotonNetwork.Client = connection;
            var firstNetwork = UnityEngine.Object.FindObjectsOfType<PhotonView>().Single().gameObject;
            firstNetwork.SetActive(false);
            var root = Mana.Start.Program.BuildScene("Colosseum", withRoot: false);
            var controller = root.GetComponentInChildren<ColosseumSceneController>();
            controller.Initialize(Mana.Framework.GameComponent.GameSingleton<Mana.TimeManager>.Instance.GetCurrentJSTTime());
            controller.PostInitialize();
            firstNetwork.SetActive(true);
            foreach (var kept in new[] { first, root }.Concat(UnityEngine.Object.FindObjectsOfType<PhotonView>().Select(view => view.gameObject)))
            {
                UnityEngine.Object.DontDestroyOnLoad(kept);
            }
            return root;
        }

        private static Mana.Model.PlayerData.UserRankMatchModel RankMatch(GameObject root)
        {
            return root.GetComponentInChildren<ColosseumSceneController>().RankMatchControlller.CurrentUserRankMatchModel;
        }
    }
}
