using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.Model.MainMenu;
using Mana.Model.Reward;
using Mana.Tests.Services;
using UniRx;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's login bonus as its transition controller runs it: LoginBonusController over the server stand-in.
    /// </summary>
    public class LoginBonusTests : System.IDisposable
    {
        public LoginBonusTests()
        {
            MainMenuSceneTests.NewDevice();
            _ResetReceivedDay();
        }

        public void Dispose()
        {
            _ResetReceivedDay();
            MainMenuSceneTests.LeaveScene();
        }

        /// <summary>The controller keeps the day handled for the session; each test starts a new session.</summary>
        private static void _ResetReceivedDay()
        {
            typeof(LoginBonusController).GetField("_LOGIN_BONUS_RECEIVED_DAY", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, 0);
        }

        private static Dictionary<string, object> Step(long count, string name, long value, long amount)
        {
            return new Dictionary<string, object>
            {
                ["required_count"] = count,
                ["items"] = new List<object> { new Dictionary<string, object> { ["name"] = name, ["value"] = value, ["count"] = amount } },
            };
        }

        [Fact]
        public void Landing_ShowsTodaysBonus_ThenTheHeadsUpNotice_ASecondLandingTheSameDayCountsNothing()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            SakashoServer.Now = System.DateTime.UtcNow.Date.AddHours(1);
            SakashoServer.LoginBonuses.Add(new Dictionary<string, object>
            {
                ["id"] = 7L, ["name"] = "Welcome", ["name_for_apis"] = "normal_login_bonus",
                ["bonuses"] = new List<object> { Step(1, "COMMON_ITEM_DUST", 0, 100), Step(2, "COMMON_ITEM_DUST", 0, 200), Step(3, "COMMON_ITEM_DUST", 0, 300) },
            });

            // A new player lands: the day's bonus is counted on the server and its window shown; the landing waits.
            var scene = MainMenuSceneTests.Land();
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            var window = scene.transform.root.GetComponentsInChildren<LoginBonusWindow>().Single();
            Assert.Equal(new[] { "Welcome", "1", "Dust x100" }, new[] { "_nameText", "_countText", "_todayRewardText" }.Select(f => MenuScene.Get<UnityEngine.UI.Text>(window, f).text));
            Assert.Equal(new[] { 1, 2, 3 }, window.ViewModel.ItemList.Select(item => item.DayCount));
            Assert.Equal(2, window.ViewModel.GetNextItem().DayCount);
            // Only day 2 is marked as the next reward, not day 3 too.
            Assert.Equal(new[] { 2 }, window.ViewModel.ItemList.Where(item => item.IsNext).Select(item => item.DayCount));
            // Received: the day's dust waits in the player's present box on the server.
            Assert.Equal("COMMON_ITEM_DUST", SakashoServer.Inventories.Single()["item_name"]);
            Assert.Equal("CheckLoginBonus", MainMenuSceneTests.State(scene));

            // Closed, the heads-up notice (a prefab loaded by path) opens; closed too, the landing ends.
            window.OnClickClose();
            EngineLoop.RunFrames(10);
            var notice = scene.transform.root.GetComponentsInChildren<HeadsUpModalWindow>().Single();
            Assert.Equal("CheckLoginBonus", MainMenuSceneTests.State(scene));
            notice.OnCloseClicked();
            EngineLoop.RunFrames(60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            // The present fetched at the end of the landing is the day's dust: the box button's badge counts it.
            var badge = MenuScene.Get<Mana.GameComponent.Common.UI.Badge.Badge>(MenuScene.Get<PresentBoxButton>(scene.PresentBoxController, "_presentBoxButton"), "_badge");
            Assert.Equal("1", MenuScene.Get<UnityEngine.UI.Text>(badge, "_badgeCount").text);

            // The same day again (a new session of the game, the menu built anew): nothing is counted, no window, no notice.
            _ResetReceivedDay();
            UnityEngine.Object.Destroy(scene.transform.root.gameObject);
            EngineLoop.RunFrames(1);
            scene = MainMenuSceneTests.Land();
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            Assert.Empty(scene.transform.root.GetComponentsInChildren<LoginBonusWindow>());
            Assert.Empty(scene.transform.root.GetComponentsInChildren<HeadsUpModalWindow>());
            Assert.Single(SakashoServer.Inventories);
            Assert.Equal(1, SakashoServer.LoginBonusStates.Single().Value.Count);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
