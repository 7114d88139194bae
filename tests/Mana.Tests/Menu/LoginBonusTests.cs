using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.Model.MainMenu;
using Mana.Model.Reward;
using Mana.Start;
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
            _ResetReceivedDay();
        }

        public void Dispose()
        {
            _ResetReceivedDay();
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
        public void TodaysBonus_IsShownAndReceived_ASecondClaimTheSameDayIsNotOffered()
        {
            MenuScene.NewPlayer();
            SakashoServer.Now = new System.DateTime(2026, 12, 13, 1, 0, 0, System.DateTimeKind.Utc);
            SakashoServer.LoginBonuses.Add(new Dictionary<string, object>
            {
                ["id"] = 7L, ["name"] = "Welcome", ["name_for_apis"] = "normal_login_bonus",
                ["bonuses"] = new List<object> { Step(1, "COMMON_ITEM_DUST", 0, 100), Step(2, "COMMON_ITEM_DUST", 0, 200), Step(3, "COMMON_ITEM_DUST", 0, 300) },
            });
            var controller = new SceneWiring()
                .Prefab("LoginBonusController._loginBonusWindowPrefab", typeof(LoginBonusWindow))
                .Build<LoginBonusController>("LoginBonusController");

            // The landing's check: the day's bonus is counted on the server and its window shown.
            bool finished = false;
            controller.StartProcess().Subscribe(_ => finished = true);
            EngineLoop.RunFrames(30);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            var window = MenuScene.Get<LoginBonusWindow>(controller, "_loginBonusWindow");
            Assert.NotNull(window);
            Assert.False(finished);
            Assert.Equal("Welcome", window.ViewModel.Name);
            Assert.Equal(LoginBonusViewModel.Type.Normal, window.ViewModel.GetLoginBonusType(window.ViewModel.APIName));
            // The first login of the calendar: day 1 got, day 2 next.
            Assert.Equal(new[] { 1, 2, 3 }, window.ViewModel.ItemList.Select(item => item.DayCount));
            Assert.Equal(1, window.TodayItem.DayCount);
            Assert.Equal(RewardType.Dust, window.TodayItem.RewardType);
            Assert.Equal(100, window.TodayItem.Amount);
            Assert.Equal(2, window.ViewModel.GetNextItem().DayCount);
            // Received: the day's dust waits in the player's present box on the server.
            var present = SakashoServer.Inventories.Single();
            Assert.Equal("COMMON_ITEM_DUST", present["item_name"]);

            // Closed, the landing goes on.
            window.OnClickClose();
            EngineLoop.RunFrames(5);
            Assert.True(finished);

            // The same day again (a new session of the menu): nothing is counted, no window.
            _ResetReceivedDay();
            finished = false;
            controller.StartProcess().Subscribe(_ => finished = true);
            EngineLoop.RunFrames(30);
            Assert.True(finished);
            Assert.Null(MenuScene.Get<LoginBonusWindow>(controller, "_loginBonusWindow"));
            Assert.Single(SakashoServer.Inventories);
            Assert.Equal(1, SakashoServer.LoginBonusStates.Single().Value.Count);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
