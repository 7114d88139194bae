using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Badge;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Tutorial;
using Mana.Model.Tutorial;
using Mana.Repository.PlayerData;
using Mana.Tests.Deck;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using Mana.Start;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu scene as MenuRoot starts it: MainMenuSceneController.Initialize, its transition controller's
    /// landing checks (battle result check, login bonus, presents fetched, ...), then the present box.
    /// </summary>
    public class MainMenuSceneTests : System.IDisposable
    {
        public MainMenuSceneTests()
        {
            NewDevice();
        }

        /// <summary>The landing reads the gacha products; the process keeps them for the session, so they go with the test.</summary>
        public void Dispose()
        {
            LeaveScene();
        }

        /// <summary>
        /// A test lands on a device of its own: no tutorial seen (the device keeps which), no news checked today, no
        /// presents fetched this session.
        /// </summary>
        internal static void NewDevice()
        {
            GameSingleton<TutorialManager>.Instance.ResetTutorialData();
            PlayerPrefs.DeleteKey("Mana_TitleInformationCheckedDateKey");
            PresentBoxController.ResetFetchedResultCache();
        }

        /// <summary>
        /// What the session keeps of the main menu goes with the test: the products read, the presents fetched, and
        /// the header's currency callback, which the transition controller registers and never removes.
        /// </summary>
        internal static void LeaveScene()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
            PresentBoxController.ResetFetchedResultCache();
            var registrations = (System.Collections.IList)typeof(MIDEFEN.DomainEvents.DomainEvents)
                .GetField("registrations", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (var registration in registrations.Cast<object>().ToList())
            {
                var callback = (System.Delegate)registration.GetType().GetField("Callback").GetValue(registration);
                var declaring = callback.Method.DeclaringType;
                if (declaring == typeof(MainMenuTransitionController) || declaring.DeclaringType == typeof(MainMenuTransitionController))
                {
                    registrations.Remove(registration);
                }
            }
        }

        /// <summary>
        /// The master tables the landing reads beyond the menu helper's (the rank match on now, its rank, the various
        /// keys), given to the server stand-in and read by the title's master data step.
        /// </summary>
        internal static void LoadMenuMasters()
        {
            var now = System.DateTime.Now;
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[]
            {
                new RankMaster(new ArrayList
                {
                    Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss")), ("EndTime", now.AddDays(30).ToString("yyyy/MM/dd HH:mm:ss"))),
                }),
                new VariousMaster(new ArrayList
                {
                    Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                    Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                    Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                    Row(("ID", 4L), ("Key", "MAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSV"), ("Value", "")),
                }),
                new TutorialBattleAnimationMaster(new ArrayList()),
            });
            ServerSession.LoadMasters();
        }

        /// <summary>
        /// The main menu as the start builds it (MainMenuScene: MenuRoot starts the scene controller), its landing
        /// run for a second.
        /// </summary>
        internal static MainMenuSceneController Land()
        {
            Program.UseResources();
            Program.BuildScene("MainMenu");
            EngineLoop.RunFrames(60);
            return SceneSingleton<MainMenuSceneController>.Instance;
        }

        internal static string State(MainMenuSceneController scene)
        {
            return MenuScene.Get<object>(MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController"), "_currentState").ToString();
        }

        [Fact]
        public void FirstLanding_AfterTheHeadsUpNotice_ShowsTheMenusTutorial_TappedThrough_NotOnTheNextLanding()
        {
            MenuScene.NewPlayer();
            LoadMenuMasters();
            // The main menu's tutorial rows are those of animation id 7.
            ScreenTutorial.Give(7, TutorialEventTrigger.MainMenuFirstLanding);

            // A new player's first landing: the heads-up notice, then, closed, the menu's tutorial over the landed menu.
            var scene = Land();
            scene.transform.root.GetComponentsInChildren<HeadsUpModalWindow>().Single().OnCloseClicked();
            EngineLoop.RunFrames(60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            Assert.Equal("Default", State(scene));
            ScreenTutorial.TapThrough(scene.TutorialController);

            // The next landing (the menu built anew): no tutorial.
            UnityEngine.Object.Destroy(scene.transform.root.gameObject);
            EngineLoop.RunFrames(1);
            scene = Land();
            Assert.Equal("Default", State(scene));
            ScreenTutorial.AssertNotShown(scene.TutorialController);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void PresentBox_ReceiveAll_TakesEveryPresentIntoTheProfile_WithNothingLeftTheCommonWindowSaysSo()
        {
            uint playerId = MenuScene.NewPlayer();
            LoadMenuMasters();
            // A player who has seen the heads-up notice; two presents waiting in the box.
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            long closesAt = (long)(SakashoServer.Now.AddDays(30) - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            SakashoInventory.Give(playerId, "gm_tool", "COMMON_ITEM_DUST", 0, 70, closesAt);
            SakashoInventory.Give(playerId, "gm_tool", "COMMON_ITEM_DUST", 0, 30, closesAt);
            int dustBefore = new UserProfileRepository().CreateSingleOrDefault().DustNum;

            var scene = Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            Assert.Equal("Default", State(scene));
            // The presents fetched on landing show as the box button's badge.
            var badge = MenuScene.Get<Badge>(MenuScene.Get<PresentBoxButton>(scene.PresentBoxController, "_presentBoxButton"), "_badge");
            Assert.Equal("2", MenuScene.Get<UnityEngine.UI.Text>(badge, "_badgeCount").text);

            // The box opens on the box button; "receive all" takes both.
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            transition.ShowPresentBox();
            EngineLoop.RunFrames(10);
            Assert.Equal("PresentBox", State(scene));
            // The box and the footer's close button are on while the main items are off.
            Assert.True(MenuScene.Get<PresentBoxModalWindow>(transition, "_presentBoxModalWindow").gameObject.activeInHierarchy);
            Assert.True(MenuScene.Get<GameObject>(MenuScene.Get<MainMenuFooterButton>(transition, "_mainMenuFooterButton"), "_closeIconObject").activeInHierarchy);
            scene.PresentBoxController.OnTouchPickUpAllItemButton();
            EngineLoop.RunFrames(60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            Assert.True(MenuScene.Get<GetPresentModalWindow>(scene.PresentBoxController, "_getPresentModalWindow").IsOpen);
            Assert.False(badge.gameObject.activeSelf);
            Assert.Equal(dustBefore + 100, new UserProfileRepository().CreateSingleOrDefault().DustNum);
            // The received window tells how many presents came.
            Assert.Equal("プレゼントを2個受け取りました", MenuScene.Get<UnityEngine.UI.Text>(MenuScene.Get<GetPresentModalWindow>(scene.PresentBoxController, "_getPresentModalWindow"), "_messageText").text);

            // Again with nothing left: nothing is received, the scene's common window tells so.
            scene.PresentBoxController.OnTouchPickUpAllItemButton();
            EngineLoop.RunFrames(60);
            Assert.Empty(EngineLoop.Exceptions);
            var alert = scene.ModalWindowManager.Get<CommonModalWindow>();
            Assert.True(alert.IsOpen);
            Assert.Equal(LocalizationManager.Instance.GetText("MAIN_MENU_PRESENT_BOX_RECEIVE_TIME_OUT_TITLE"), MenuScene.Get<UnityEngine.UI.Text>(alert, "_titleText").text);
            // Saved on the server: read again, the dust stays and both presents are marked received.
            ServerSession.LoadPlayerData();
            Assert.Equal(dustBefore + 100, new UserProfileRepository().CreateSingleOrDefault().DustNum);
            Assert.All(SakashoServer.Inventories, present => Assert.NotEqual(0L, System.Convert.ToInt64(present["received_at"] ?? 0L)));
        }
    }
}
