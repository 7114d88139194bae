using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Model.Information;
using Mana.Service.Information;
using Mana.Tests.Deck;
using Mana.Tests.Services;
using UniRx;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Tutorial;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's news (InformationController): once a day on landing, the news window with the server's
    /// announcements; a news item opened is saved as read.
    /// </summary>
    public class MainMenuTests : System.IDisposable
    {
        public MainMenuTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
        }

        private static long Unix(System.DateTime utc)
        {
            return (long)(utc - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>The landing shows the news while this flag holds; a landing in the main menu tutorial clears it for the process, so each test starts a new process.</summary>
        private static void _NewProcess()
        {
            typeof(MainMenuTransitionController).GetField("_shouldShowInformation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
        }

        [Fact]
        public void Landing_PastTheMenuTutorial_ShowsTheNewsList_AnOpenedItemIsSavedAsRead_NotAgainTheSameDay()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            _NewProcess();
            // A player who has finished the main menu tutorial and seen the heads-up notice.
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.MainMenu, string.Empty, true);
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            var now = System.DateTime.UtcNow;
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 5L, ["kind"] = 1L, ["severity"] = 1L, ["title"] = "Maintenance", ["opened_at"] = Unix(now.AddDays(-1)), ["updated_at"] = Unix(now.AddDays(-1)),
            });
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 6L, ["kind"] = 1L, ["severity"] = 0L, ["title"] = "Not for the top", ["opened_at"] = Unix(now.AddDays(-1)), ["updated_at"] = Unix(now.AddDays(-1)),
            });

            // Landing: the news window opens with the announcements of the top (severity above 0); the landing waits.
            var scene = MainMenuSceneTests.Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            var window = scene.ModalWindowManager.Get<PickupInformationModalWindow>();
            Assert.True(window.IsOpen);
            var rows = window.GetComponentsInChildren<PickupInformationListCommon>().Where(row => row.gameObject.activeSelf).ToList();
            var controller = MenuScene.Get<InformationController>(MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController"), "_informationController");
            var news = MenuScene.Get<TopNewsListModel>(controller, "_topNewsListModel").News;
            Assert.Equal(new[] { 5 }, news.Select(n => n.MetaInformation.ID));
            Assert.Single(rows);
            Assert.Equal("CheckLoginBonus", MainMenuSceneTests.State(scene));

            // The item's tap saves it as read on the server (and opens its page).
            rows[0].OnClicked();
            EngineLoop.RunFrames(30);
            ServerSession.LoadPlayerData();
            Assert.True(new GetUserNewsReadLogsService().GetModel().IsNewsRead(5));

            // Closing the window ends the landing's news step; the landing goes on to the end.
            window.Hide();
            EngineLoop.RunFrames(60);
            Assert.Equal("Default", MainMenuSceneTests.State(scene));

            // The same day the menu again: no news window.
            UnityEngine.Object.Destroy(scene.transform.root.gameObject);
            EngineLoop.RunFrames(1);
            scene = MainMenuSceneTests.Land();
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            Assert.Empty(scene.transform.root.GetComponentsInChildren<PickupInformationModalWindow>());
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
