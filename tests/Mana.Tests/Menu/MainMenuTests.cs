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
using Mana.Start;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's news (InformationController): once a day on landing, the news window with the server's
    /// announcements; a news item opened is saved as read.
    /// </summary>
    public class MainMenuTests
    {
        private static long Unix(System.DateTime utc)
        {
            return (long)(utc - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        }

        [Fact]
        public void News_ShownOnceADay_AnOpenedItemIsSavedAsRead()
        {
            MenuScene.NewPlayer();
            PlayerPrefs.DeleteKey("Mana_TitleInformationCheckedDateKey");
            var now = System.DateTime.UtcNow;
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 5L, ["kind"] = 1L, ["severity"] = 1L, ["title"] = "Maintenance", ["opened_at"] = Unix(now.AddDays(-1)), ["updated_at"] = Unix(now.AddDays(-1)),
            });
            SakashoServer.Informations.Add(new Dictionary<string, object>
            {
                ["id"] = 6L, ["kind"] = 1L, ["severity"] = 0L, ["title"] = "Not for the top", ["opened_at"] = Unix(now.AddDays(-1)), ["updated_at"] = Unix(now.AddDays(-1)),
            });

            // The controller as the main menu scene holds it: its info button and the menu's modal windows.
            var wiring = new SceneWiring()
                .Prefab("PickupInformationModalWindow._pickupInformationListCommonPrefab", typeof(Mana.GameComponent.Common.UI.Modal.PickupInformationListCommon))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text));
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => new List<GameObject> { wiring.BuildPrefab(typeof(PickupInformationModalWindow)) });
            var controller = wiring.Build<InformationController>("InformationController");
            MenuScene.Get<ModalWindowManager>(controller, "_modalWindowManager").Initialize();
            controller.Initialize();

            // Landing: the news window opens with the announcements of the top (severity above 0).
            bool finished = false;
            controller.CheckInformation().Subscribe(_ => finished = true);
            EngineLoop.RunFrames(30);
            var window = MenuScene.Get<ModalWindowManager>(controller, "_modalWindowManager").Get<PickupInformationModalWindow>();
            Assert.True(window.IsOpen);
            var news = MenuScene.Get<TopNewsListModel>(controller, "_topNewsListModel").News;
            Assert.Equal(new[] { 5 }, news.Select(n => n.MetaInformation.ID));
            Assert.False(news[0].IsRead);

            // Opening the item saves it as read on the server.
            ServerSession.Wait(controller.SetNewsReadLog(news[0]));
            ServerSession.LoadPlayerData();
            Assert.True(new GetUserNewsReadLogsService().GetModel().IsNewsRead(5));

            // Closing the window ends the landing step; the same day it does not open again.
            window.Hide();
            EngineLoop.RunFrames(30);
            Assert.True(finished);
            bool again = false;
            controller.CheckInformation().Subscribe(_ => again = true);
            EngineLoop.RunFrames(5);
            Assert.True(again);
            Assert.False(window.IsOpen);
        }
    }
}
