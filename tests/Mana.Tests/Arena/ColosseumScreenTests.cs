using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Colosseum.UI;
using Mana.GameComponent.Colosseum.Helper;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.GameComponent.Colosseum.UI.PastRanking;
using Mana.GameComponent.Colosseum.UI.Ranking;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.UI;
using Mana.Model.EventMatch;
using Mana.Service.Colosseum;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using Mana.GameComponent.Colosseum.Controller;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Arena
{
    /// <summary>
    /// The colosseum screens that stand in the build, as the scene joins them, over the server stand-in.
    /// </summary>
    public class ColosseumScreenTests : System.IDisposable
    {
        public void Dispose()
        {
            ArenaScene.Leave();
        }

        private static readonly System.DateTime s_now = new System.DateTime(2026, 12, 13, 10, 0, 0);
        internal const uint EventId = 30001;

        /// <summary>
        /// A rank match season with its first rank (G, 115) and the S rank (101), and a three-losses-end event open now
        /// for ranks G and F (and one closed in November).
        /// </summary>
        internal static List<TeldaRel.Transaction.Dao> ColosseumMasters()
        {
            return new List<TeldaRel.Transaction.Dao>
            {
                new RankMaster(new ArrayList
                {
                    Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                    Row(("ID", 101L), ("NextRankId", 0L), ("PreviousRankId", 102L), ("StarBaseNum", 0L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20000L), ("UniqueKey", "rank_match_20000"), ("StartTime", "2026/11/01 00:00:00"), ("EndTime", "2026/11/30 23:59:59")),
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2026/12/01 00:00:00"), ("EndTime", "2026/12/31 23:59:59")),
                }),
                new EventMatchMaster(new ArrayList
                {
                    Row(("ID", (long)EventId), ("EventMatchType", (long)EventMatchType.THREE_TIMES_LOSE_END), ("EventName", "Cup"), ("BattleBGID", 1L)),
                }),
                new EventLeagueMaster(new ArrayList
                {
                    Row(("ID", 1L), ("EventID", (long)EventId), ("UniqueKey", "event_30001_1"), ("StartTime", "2026/12/10 00:00:00"),
                        ("EndTime", "2026/12/20 00:00:00"), ("RequireRankIDs", new List<object> { 115L, 114L })),
                    Row(("ID", 2L), ("EventID", (long)EventId), ("UniqueKey", "event_30001_2"), ("StartTime", "2026/11/01 00:00:00"),
                        ("EndTime", "2026/11/10 00:00:00"), ("RequireRankIDs", new List<object> { 115L, 114L })),
                }),
                new EventRewardMaster(new ArrayList()),
            };
        }

        /// <summary>The player joins the event and loses this many times, saved as the result screens save them.</summary>
        private static void PlayEventMatch(int losses, int wins = 0, System.DateTime? when = null, int finalRankOrder = 0)
        {
            var now = when ?? s_now;
            var service = new EventMatchService();
            var userRankMatch = new RankMatchService().CurrentUserRankMatch(now);
            var model = service.CreateUserEventMatchModel(now, userRankMatch);
            for (int i = 0; i < wins; i++)
            {
                service.ProcessWinLose(true, model);
            }
            for (int i = 0; i < losses; i++)
            {
                service.ProcessWinLose(false, model);
            }
            if (finalRankOrder != 0)
            {
                // What the main menu's result check writes once the league has closed: the final place from the ranking.
                model.UpdateFinalRankOrder(finalRankOrder);
            }
            var tx = new StorableDaoTransaction();
            service.Store(model, tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
        }

        /// <summary>The colosseum entered as the main menu switches to it; its main screen with the current event.</summary>
        private static ColosseumMainContainer OpenMain(out GameObject root)
        {
            root = ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new Mana.GameComponent.Colosseum.Controller.ColosseumSceneParam());
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            return root.GetComponentInChildren<ColosseumMainContainer>(true);
        }

        [Fact]
        public void EventMatch_ThreeLossesThenTheRetry_TheCpuFallbackHandsTheEventBattle_ItsResultModalOpensAndTheResultIsRegistered()
        {
            ColosseumSceneTests.NewPlayer();
            PlayEventMatch(3);

            // The event after three losses: the retry window instead of the deck select; its OK starts the run again.
            var main = OpenMain(out GameObject root);
            main.OnEventMatchClicked();
            EngineLoop.RunFrames(10);
            var retry = root.GetComponentInChildren<EventMatchRetryModalWindow>(true);
            Assert.True(retry.IsOpen && retry.gameObject.activeInHierarchy);
            var transition = root.GetComponentInChildren<ColosseumSceneController>().TransitionController;
            Assert.Equal("Main", ArenaScene.Field<object>(transition, "_displayState").ToString());
            retry.OnClickOK();
            EngineLoop.RunFrames(30);
            Assert.Equal(0u, new EventMatchService().GetCurrentUserEventMatch(s_now).LoseNum);
            Assert.Equal("DeckSelect", ArenaScene.Field<object>(transition, "_displayState").ToString());

            // The deck, and no one else looks for a match: the event's CPU, the battle of this event handed over.
            var battle = ColosseumSceneTests.ChooseDeckAndMatch(root, 1);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal(Mana.Model.Battle.BattleType.EventBattle, battle.Type);
            Assert.Equal(EventId, battle.EventMatchId);
            Assert.Equal("Event CPU", battle.OpponentUserName);

            // The battle, built by the start and retired on the screen's handlers: the event match's result modal with the
            // first of its three loss marks lit, the loss registered (the event panel holds it).
            var scene = Mana.Tests.BattleScene.BattleScene.Switch(battle);
            var result = scene.PlayToResult<Mana.GameComponent.Battle.UI.Result.EventMatchBattleResultModal>(retire: true);
            Assert.True(result != null && EngineLoop.Exceptions.Count == 0, scene.StateName + " " + ArenaScene.Errors());
            Assert.Equal(new[] { true, false, false }, ArenaScene.Field<GameObject[]>(result, "_loseNumIconForThreeTimesLoseEnd").Select(mark => mark.activeSelf));
            // The opening showed the CPU's wins and losses (the fallback gives it one loss).
            Assert.Equal("0勝1敗", ArenaScene.Field<UnityEngine.UI.Text>(ArenaScene.Field<object>(scene.UI.GetOpeningController(), "_battleOpeningWindow"), "_winLoseNumText").text);
            root = ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new ColosseumSceneParam());
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var userEventMatch = root.GetComponentInChildren<ColosseumSceneController>().EventMatchController.CurrentUserEventMatch;
            Assert.Equal((0u, 1u), (userEventMatch.WinNum, userEventMatch.LoseNum));
            // The event panel: the player's place on the event's ranking and the points.
            Assert.Equal("1位 0pt", ArenaScene.Field<UnityEngine.UI.Text>(root.GetComponentInChildren<EventMatchContainer>(true), "_rankingNumTextForThreeTimesLoseEnd").text);
        }

        [Fact]
        public void EventMatch_NormalEvent_ItsResultShowsThePoints()
        {
            ColosseumSceneTests.NewPlayer(new EventMatchMaster(new ArrayList
            {
                Row(("ID", (long)EventId), ("EventMatchType", (long)EventMatchType.NORMAL), ("EventName", "Cup"), ("BattleBGID", 1L)),
            }));
            OpenMain(out GameObject root).OnEventMatchClicked();
            EngineLoop.RunFrames(10);
            var scene = Mana.Tests.BattleScene.BattleScene.Switch(ColosseumSceneTests.ChooseDeckAndMatch(root, 1));
            var result = scene.PlayToResult<Mana.GameComponent.Battle.UI.Result.EventMatchBattleResultModal>();
            Assert.True(result != null && EngineLoop.Exceptions.Count == 0, scene.StateName + " " + ArenaScene.Errors());
            var point = new EventMatchService().GetCurrentUserEventMatch(s_now).Point;
            Assert.Matches("^" + point + " ?pt$", ArenaScene.Field<UnityEngine.UI.Text>(result, "_totalPointText").text);
        }

        [Fact]
        public void EventMatch_TwoLosses_EntersTheEventMatch()
        {
            ColosseumSceneTests.NewPlayer();
            PlayEventMatch(2);

            var main = OpenMain(out GameObject root);
            // The event panel lights a loss mark for each of the two losses.
            Assert.Equal(new[] { true, true, false }, ArenaScene.Field<GameObject[]>(root.GetComponentInChildren<EventMatchContainer>(true), "_loseNumIconObjects").Select(icon => icon.activeSelf));
            var modes = new List<PvPViewState.MatchMode>();
            main.onEventMatchClicked += modes.Add;
            main.OnEventMatchClicked();
            EngineLoop.RunFrames(10);

            Assert.Equal(new[] { PvPViewState.MatchMode.EventMatch }, modes);
            Assert.Null(root.GetComponentInChildren<EventMatchRetryModalWindow>(true));
        }

        [Fact]
        public void EventMatchRanking_TwoWinsAndALoss_TheRecordShowsBoth()
        {
            ColosseumSceneTests.NewPlayer();
            // The master data's text of the event ranking's record line.
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[] { new UILocalizationMaster(new ArrayList { Row(("ID", 1L)) }) });
            var builder = new FlatBuffers.FlatBufferBuilder(64);
            var entry = UILocalizationTextMasterRawEntry.CreateUILocalizationTextMasterRawEntry(builder, 1, builder.CreateString("COLOSSEUM_EVENT_MATCH_RANKING_CONTAINER_RECORD_TEXT_LOCALIZATION").Value, builder.CreateString("{0}勝{1}敗").Value);
            builder.Finish(UILocalizationTextMasterRaw.CreateUILocalizationTextMasterRaw(builder, UILocalizationTextMasterRaw.CreateEntriesVector(builder, new[] { entry })));
            ServerSession.GiveTexts(nameof(UILocalizationTextMaster), builder.SizedByteArray());
            ServerSession.LoadMasters();
            PlayEventMatch(1, 2);

            OpenMain(out GameObject root);
            var record = ArenaScene.Field<TextLocalization>(root.GetComponentInChildren<EventMatchRankingContainer>(true), "_recordTextLocalization");
            Assert.Equal("2勝1敗", record.GetComponent<UnityEngine.UI.Text>().text);
        }
    
        [Fact]
        public void PastRanking_ClosedLeagueWithAFinalPlace_ListedWithItsPlaceTermAndPoints()
        {
            ColosseumSceneTests.NewPlayer();
            // November's league: two wins and a loss, 12th at the close. December's league (open now): no final place yet.
            PlayEventMatch(1, 2, new System.DateTime(2026, 11, 5, 10, 0, 0), 12);
            PlayEventMatch(1);

            // The footer's ranking button, then the ranking window's past ranking button.
            OpenMain(out GameObject root);
            root.GetComponentInChildren<ColosseumMainFooter>(true).OnRankingClicked();
            root.GetComponentInChildren<RankingWindow>(true).OnEventMatchPastRankingClicked();
            EngineLoop.RunFrames(3);
            var window = root.GetComponentInChildren<PastRankingWindow>(true);
            Assert.True(window.IsOpen);

            var rows = window.GetComponentsInChildren<PastRankingListBase>();
            var row = Assert.Single(rows);
            string Shown(string field)
            {
                var text = (TextLocalization)typeof(PastRankingListBase).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row);
                return text.GetComponent<UnityEngine.UI.Text>().text;
            }
            Assert.Equal("No.12", Shown("_rankingCountText"));
            Assert.Equal("2026/11/01 00:00:00 - 2026/11/10 00:00:00", Shown("_termText"));
            // A three-losses-end event shows its points.
            var point = (TextLocalization)typeof(PastRankingListBase).GetField("_pointNumText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row);
            Assert.True(point.gameObject.activeSelf);
            Assert.Equal(new EventMatchService().CreatePastRankingList(s_now).Single().PointNum + " pt", Shown("_pointNumText"));
        }
    
        private static void PostScore(uint playerId, double score, string name)
        {
            SakashoServer.Login(playerId);
            ServerSession.Wait(new RankingService().SakashoUpdateRankingScore("rank_match_20001", score,
                "{\"name\":\"" + name + "\",\"numWin\":3,\"numLose\":1,\"guardianId\":101}"));
        }

        [Fact]
        public void RankMatchRanking_ScoresOfThePlayers_ListedInOrderWithTheSelfBadge_TheSeasonsRewardsListed()
        {
            // The season's rewards: the S rank's, and rank G's two cards and 100 dust.
            uint self = ColosseumSceneTests.NewPlayer(new RankMatchRewardMaster(new ArrayList
            {
                Row(("ID", 1L), ("RankMatchId", 20001L), ("MinOrder", 1L), ("MaxOrder", 100L), ("RankId", (long)Mana.Model.Config.SRANK_ID), ("CardIdList", "")),
                Row(("ID", 2L), ("RankMatchId", 20001L), ("MinOrder", 0L), ("MaxOrder", 0L), ("RankId", 115L),
                    ("CardIdList", Mana.Tests.Battle.BattleMasterData.Soldier + "," + Mana.Tests.Battle.BattleMasterData.Giant), ("ItemType1", 2L), ("Num1", 100L), ("Id1", 0L)),
            }));
            // The season's ranking on the server: two other players and the player.
            PostScore(200001, 1500, "Alice");
            PostScore(200002, 900, "Bob");
            PostScore(self, 1200, "Carol");

            // The scene loads the ranking as it opens; the footer's ranking button shows it.
            OpenMain(out GameObject root);
            root.GetComponentInChildren<ColosseumMainFooter>(true).OnRankingClicked();
            EngineLoop.RunFrames(10);

            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var window = root.GetComponentInChildren<RankingWindow>(true);
            Assert.True(window.IsOpen);
            var rows = window.GetComponentsInChildren<RankMatchRankingList>(true);
            string Shown(RankMatchRankingList row, string field)
            {
                return ArenaScene.Field<TextLocalization>(row, field).GetComponent<UnityEngine.UI.Text>().text;
            }
            Assert.Equal(new[] { "Alice", "Carol", "Bob" }, rows.Select(r => Shown(r, "_userNameText")).ToArray());
            Assert.Equal(new[] { "1500", "1200", "900" }, rows.Select(r => Shown(r, "_pointNumText")).ToArray());
            Assert.Equal(new[] { false, true, false }, rows.Select(r => ArenaScene.Field<GameObject>(r, "_selfBadgeImageObject").activeSelf).ToArray());

            // The main screen's reward button: a row for the ranks below S (rank G's), its two cards and its dust.
            root.GetComponentInChildren<ColosseumMainContainer>(true).OnRankMachRewardClicked();
            EngineLoop.RunFrames(10);
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            var reward = Assert.Single(root.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Reward.RewardWindow>(true).GetComponentsInChildren<Mana.GameComponent.Colosseum.UI.Reward.RewardListBase>());
            Assert.Equal(2, reward.GetComponentsInChildren<Mana.GameComponent.Common.UI.Card.CardCommon>().Length);
            Assert.Single(reward.GetComponentsInChildren<Mana.GameComponent.Colosseum.UI.Reward.RewardItem>());
        }

        [Fact]
        public void SeasonResult_TheNextMainMenuLanding_ShowsTheSeasonsResultAndReward_OkThroughToTheMenu_TheRewardGiven()
        {
            // November's season: played at rank G, whose reward for any place is a card and 100 dust; the player's
            // score on its ranking.
            uint self = ColosseumSceneTests.NewPlayer(new RankMatchRewardMaster(new ArrayList
            {
                Row(("ID", 1L), ("RankMatchId", 20000L), ("MinOrder", 0L), ("MaxOrder", 0L), ("RankId", 115L),
                    ("CardIdList", Mana.Tests.Battle.BattleMasterData.Bolt.ToString()), ("ItemType1", 2L), ("Num1", 100L), ("Id1", 0L)),
            }));
            var service = new RankMatchService();
            var tx = new StorableDaoTransaction();
            service.Store(service.CurrentUserRankMatch(new System.DateTime(2026, 11, 5, 10, 0, 0)), tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            SakashoServer.AddRanking(11, "rank_match_20000");
            SakashoServer.Login(self);
            ServerSession.Wait(new RankingService().SakashoUpdateRankingScore("rank_match_20000", 1000, "{\"name\":\"Carol\",\"numWin\":3,\"numLose\":1,\"guardianId\":101}"));
            Mana.Tests.Menu.MainMenuSceneTests.NewDevice();
            Mana.Framework.GameComponent.GameSingleton<Mana.GameComponent.Tutorial.TutorialManager>.Instance.CompleteTutorial(Mana.GameComponent.Tutorial.TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            int dustBefore = new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().DustNum;
            try
            {
                // The landing shows the season's result; OK: its reward (the dust's row, the card's); OK: the next
                // season's rank; OK: closed, and the landing goes on to the menu.
                var scene = Mana.Tests.Menu.MainMenuSceneTests.Land();
                var modal = scene.transform.root.GetComponentsInChildren<RankMatchResultModal>().Single();
                // The rank's display raises NEXT: the OK button opens.
                Assert.True(ArenaScene.Field<Mana.Library.Animation.AnimatorHandler>(modal, "_affirmButtonAnimatorHandler").IsCurrentAnimation("Open"));
                modal.OnOKButton();
                EngineLoop.RunFrames(20);
                Assert.Single(modal.GetComponentsInChildren<Mana.GameComponent.Colosseum.UI.Result.RewardsItemContainer>(true));
                Assert.Single(modal.GetComponentsInChildren<Mana.GameComponent.Colosseum.UI.Result.RewardsCardContainer>(true));
                // The dust's row raises NEXT: the card's window, its next, the card's row.
                modal.GetComponentInChildren<Mana.GameComponent.Common.UI.Reward.GetCardRewardModalWindow>().ClickNextButton();
                EngineLoop.RunFrames(5);
                Assert.True(modal.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Result.RewardsCardContainer>(true).gameObject.activeSelf);
                modal.OnOKButton();
                EngineLoop.RunFrames(20);
                modal.OnOKButton();
                EngineLoop.RunFrames(20);
                Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
                Assert.Equal("Default", Mana.Tests.Menu.MainMenuSceneTests.State(scene));

                // Saved with the claim: the dust and the card are the player's.
                ServerSession.LoadPlayerData();
                Assert.Equal(dustBefore + 100, new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().DustNum);
                Assert.NotNull(new Mana.Repository.PlayerData.UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt));
            }
            finally
            {
                Mana.Tests.Menu.MainMenuSceneTests.LeaveScene();
            }
        }

        [Fact]
        public void LeagueResult_TheNextMainMenuLanding_ShowsTheLeaguesResultAndReward_CloseThroughToTheMenu_TheRewardGiven()
        {
            // The event's league closed on December 5th (the player stood 12th after the last battle), whose reward for
            // places 1 to 100 is a card and 100 dust; the player's score on its ranking.
            uint self = ColosseumSceneTests.NewPlayer(
                new EventLeagueMaster(new ArrayList
                {
                    Row(("ID", 1L), ("EventID", (long)EventId), ("UniqueKey", "event_30001_1"), ("StartTime", "2026/12/10 00:00:00"),
                        ("EndTime", "2026/12/20 00:00:00"), ("RequireRankIDs", new List<object> { 115L, 114L })),
                    Row(("ID", 2L), ("EventID", (long)EventId), ("UniqueKey", "event_30001_2"), ("StartTime", "2026/11/25 00:00:00"),
                        ("EndTime", "2026/12/05 00:00:00"), ("RequireRankIDs", new List<object> { 115L, 114L })),
                }),
                new EventRewardMaster(new ArrayList
                {
                    Row(("ID", 1L), ("EventId", 2L), ("MinOrder", 1L), ("MaxOrder", 100L),
                        ("CardIdList", Mana.Tests.Battle.BattleMasterData.Bolt.ToString()), ("ItemType1", 2L), ("Num1", 100L), ("Id1", 0L)),
                }));
            PlayEventMatch(1, 2, new System.DateTime(2026, 12, 1, 10, 0, 0), 12);
            SakashoServer.Login(self);
            ServerSession.Wait(new RankingService().SakashoUpdateRankingScore("event_30001_2", 300, "{\"name\":\"Carol\",\"numWin\":2,\"numLose\":1,\"guardianId\":101}"));
            Mana.Tests.Menu.MainMenuSceneTests.NewDevice();
            Mana.Framework.GameComponent.GameSingleton<Mana.GameComponent.Tutorial.TutorialManager>.Instance.CompleteTutorial(Mana.GameComponent.Tutorial.TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            int dustBefore = new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().DustNum;
            try
            {
                // The landing: the event's closing cut-in, the league's result; its opening ends: the dust's row, which
                // raises NEXT: the card's window; its next: the card's row.
                var scene = Mana.Tests.Menu.MainMenuSceneTests.Land();
                var modal = scene.transform.root.GetComponentsInChildren<EventMatchResultModal>().Single();
                Assert.True(modal.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Result.RewardsItemContainer>().gameObject.activeSelf);
                modal.GetComponentInChildren<Mana.GameComponent.Common.UI.Reward.GetCardRewardModalWindow>().ClickNextButton();
                EngineLoop.RunFrames(5);
                Assert.True(modal.GetComponentInChildren<Mana.GameComponent.Colosseum.UI.Result.RewardsCardContainer>(true).gameObject.activeSelf);

                // Its close button: the closing ends, and the landing goes on to the menu.
                ArenaScene.Field<UIGameButton>(modal, "_closeButton").OnPointerUp(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
                EngineLoop.RunFrames(20);
                Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
                Assert.True(modal == null);
                Assert.Equal("Default", Mana.Tests.Menu.MainMenuSceneTests.State(scene));

                // Saved with the claim: the dust and the card are the player's, the league's reward claimed.
                ServerSession.LoadPlayerData();
                Assert.Equal(dustBefore + 100, new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().DustNum);
                Assert.NotNull(new Mana.Repository.PlayerData.UserCardPossessionRepository().CreateByCardId(Mana.Tests.Battle.BattleMasterData.Bolt));
                Assert.True(new EventMatchService().GetUserEventMatchByEventLeagueId(2).HasGotReward());
            }
            finally
            {
                Mana.Tests.Menu.MainMenuSceneTests.LeaveScene();
            }
        }

        /// <summary>The star row of the colosseum's rank match panel (a rank below S): "on", "off" or "-" (hidden) per slot.</summary>
        private static string[] Stars(GameObject root)
        {
            var row = root.GetComponentInChildren<RankStarsContainer>(true);
            return ArenaScene.Field<List<RankStar>>(row, "_rankStarsList").Select(star =>
                ArenaScene.Field<GameObject>(star, "_onImage").activeSelf ? "on" : ArenaScene.Field<GameObject>(star, "_offImage").activeSelf ? "off" : "-").ToArray();
        }

        [Fact]
        public void RankMatch_TwoWinsThenALoss_StarRowShowsTheRankUpAndTheKeptStar()
        {
            // Rank G (115) needs 2 stars to go up to F (114), which has 3.
            ColosseumSceneTests.NewPlayer(new RankMaster(new ArrayList
            {
                Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                Row(("ID", 114L), ("NextRankId", 113L), ("PreviousRankId", 115L), ("StarBaseNum", 3L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
            }));
            var root = ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new ColosseumSceneParam(ColosseumSceneParam.State.RankDeck));
            Assert.Equal(new[] { "off", "off", "-", "-", "-" }, Stars(root));
            var battle = ColosseumSceneTests.ChooseDeckAndMatch(root, 1);

            // Two wins (the second with the run's bonus star): rank F, one of its three stars.
            ColosseumSceneTests.RegisterResult(battle, true);
            ColosseumSceneTests.RegisterResult(battle, true);
            root = ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new ColosseumSceneParam());
            Assert.Equal(114u, root.GetComponentInChildren<ColosseumSceneController>().RankMatchControlller.CurrentUserRankMatchModel.Rank);
            Assert.Equal(new[] { "on", "off", "off", "-", "-" }, Stars(root));

            // A loss at a low rank keeps the star.
            ColosseumSceneTests.RegisterResult(battle, false);
            root = ArenaScene.Enter(Mana.GameComponent.Common.Scenes.Colosseum, new ColosseumSceneParam());
            Assert.True(EngineLoop.Exceptions.Count == 0, ArenaScene.Errors());
            Assert.Equal(new[] { "on", "off", "off", "-", "-" }, Stars(root));
        }
    }
}
