using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.Badge;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Tutorial;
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
            PresentBoxController.ResetFetchedResultCache();
        }

        /// <summary>The landing reads the gacha products; the process keeps them for the session, so they go with the test.</summary>
        public void Dispose()
        {
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
            PresentBoxController.ResetFetchedResultCache();
        }

        /// <summary>The master tables the landing reads beyond the menu helper's: the rank match on now, its rank, the various keys.</summary>
        internal static void LoadMenuMasters()
        {
            var now = System.DateTime.Now;
            HeapManager.Put(new RankMaster(new ArrayList
            {
                Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
            }).CloneRaw());
            HeapManager.Put(new RankMatchMaster(new ArrayList
            {
                Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss")), ("EndTime", now.AddDays(30).ToString("yyyy/MM/dd HH:mm:ss"))),
            }).CloneRaw());
            HeapManager.Put(new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                Row(("ID", 4L), ("Key", "MAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSV"), ("Value", "")),
            }).CloneRaw());
            HeapManager.Put(new TutorialBattleAnimationMaster(new ArrayList()).CloneRaw());
        }

        /// <summary>The scene's controllers as the scene file holds them.</summary>
        internal static MainMenuSceneController BuildMainMenuSceneController()
        {
            return new SceneWiring()
                .Prefab("SNSMigrateController._deviceMigrateSNSListModalWindowPrefab", typeof(DeviceMigrateSNSModalWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationReleaseModalWindowPrefab", typeof(SNSUnLinkConfirmWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationConfirmModalWindowPrefab", typeof(DeviceMigrateSNSConfirmWindow))
                .Prefab("PresentBoxListView._itemCellPrefab", typeof(PresentBoxListCellView))
                .Sibling("Text", typeof(Mana.GameComponent.Common.UI.UGUICustom.TextLocalization))
                .Build<MainMenuSceneController>("MainMenuSceneController");
        }

        [Fact]
        public void Landing_FetchesThePresents_TheBoxReceivesThemIntoTheProfile()
        {
            uint playerId = MenuScene.NewPlayer();
            LoadMenuMasters();
            // A player who has seen the heads-up notice (its window is a prefab of the scene's resources).
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            long closesAt = (long)(SakashoServer.Now.AddDays(30) - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
            SakashoInventory.Give(playerId, "gm_tool", "COMMON_ITEM_DUST", 0, 70, closesAt);
            int dustBefore = new UserProfileRepository().CreateSingleOrDefault().DustNum;

            // MenuRoot's start: the scene controller runs the in animation and the landing checks one after another.
            var scene = BuildMainMenuSceneController();
            // The inspector's part of the list cell prefab: its button's text keys.
            var listView = MenuScene.Get<PresentBoxListView>(scene.PresentBoxController, "_presentBoxListView");
            var cellPrefab = MenuScene.Get<GameObject>(listView, "_itemCellPrefab").GetComponent<PresentBoxListCellView>();
            MenuScene.Set(cellPrefab, "_notReceivedButtonTextKey", "MAIN_MENU_PRESENT_BOX_RECEIVE_BUTTON");
            MenuScene.Set(cellPrefab, "_receivedButtonTextKey", "MAIN_MENU_PRESENT_BOX_RECEIVED_BUTTON");
            scene.Initialize();
            EngineLoop.RunFrames(60);
            Assert.Empty(EngineLoop.Exceptions);
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            Assert.Equal("Default", MenuScene.Get<object>(transition, "_currentState").ToString());
            // The present fetched on landing shows as the box button's badge.
            var badge = MenuScene.Get<Badge>(MenuScene.Get<PresentBoxButton>(scene.PresentBoxController, "_presentBoxButton"), "_badge");
            Assert.True(badge.gameObject.activeSelf);
            Assert.Equal("1", MenuScene.Get<UnityEngine.UI.Text>(badge, "_badgeCount").text);

            // The player opens the box and receives everything on the page.
            transition.ShowPresentBox();
            EngineLoop.RunFrames(10);
            Assert.Equal("PresentBox", MenuScene.Get<object>(transition, "_currentState").ToString());
            scene.PresentBoxController.OnTouchPickUpAllItemButton();
            EngineLoop.RunFrames(60);

            Assert.True(MenuScene.Get<GetPresentModalWindow>(scene.PresentBoxController, "_getPresentModalWindow").IsOpen);
            Assert.False(badge.gameObject.activeSelf);
            Assert.Equal(dustBefore + 70, new UserProfileRepository().CreateSingleOrDefault().DustNum);
            // Saved on the server: read again, the dust stays and the present is marked received.
            ServerSession.LoadPlayerData();
            Assert.Equal(dustBefore + 70, new UserProfileRepository().CreateSingleOrDefault().DustNum);
            Assert.NotEqual(0L, System.Convert.ToInt64(SakashoServer.Inventories.Single()["received_at"] ?? 0L));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
