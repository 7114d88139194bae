using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Repository.PlayerData;
using Mana.Start;
using Mana.Tests.Menu;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mana.Tests.Debug
{
    /// <summary>The gacha scene's debug menu (GachaSceneDebug with the common menu) as the program builds it in a debug build.</summary>
    public class GachaDebugMenuTests : System.IDisposable
    {
        public void Dispose()
        {
            Program.DebugMenu = false;
            SceneManager.SceneLoader = null;
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
        }

        [Fact]
        public void GachaSceneDebugMenu_SetsCoinsAndDust_IgnoresAMistypedNumber_GivesTickets_ResetsAllData()
        {
            MenuScene.NewPlayer();
            GachaSceneTests.GachaMaster(3);
            SakashoServer.Products.Add(GachaSceneTests.Product(31, 100, 300, 3));
            Program.DebugMenu = true;
            GachaSceneTests.StartGachaScene();
            var menu = UnityEngine.Object.FindObjectOfType<GachaSceneDebug>();
            var loaded = new List<string>();
            SceneManager.SceneLoader = name =>
            {
                loaded.Add(name);
                Program.BuildScene(name);
            };

            // Coins and dust typed in the menu are saved with the profile on the server; a mistyped number changes nothing.
            DebugMenuTaps.Tap(menu, "Set Num\nCoin", "500");
            DebugMenuTaps.Tap(menu, "Set Num\nMana Shards", "300");
            EngineLoop.RunFrames(3);
            DebugMenuTaps.Tap(menu, "Set Num\nCoin", "five hundred");
            EngineLoop.RunFrames(3);
            ServerSession.LoadPlayerData();
            var profile = new UserProfileRepository().CreateSingleOrDefault();
            Assert.Equal(500, profile.CoinNum);
            Assert.Equal(300, profile.DustNum);

            // Two tickets of gacha 3 (the item's two fields: the gacha's id, the count), then the scene opens again.
            DebugMenuTaps.Tap(menu, "AddTicket\nID,TicketNum", "3,2");
            EngineLoop.RunFrames(3);
            Assert.Equal(new[] { "GachaScene" }, loaded);
            ServerSession.LoadPlayerData();
            Assert.Equal(2, new UserItemRepository().CreateByItemId(3).Num);

            // Reset all data (from the menu of the scene opened again): the server forgets the player's saved data, so a
            // new read finds no profile.
            EngineLoop.RunFrames(3);
            menu = UnityEngine.Object.FindObjectOfType<GachaSceneDebug>();
            DebugMenuTaps.Tap(menu, "Reset\nAll Data");
            EngineLoop.RunFrames(3);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            ServerSession.LoadPlayerData();
            Assert.Null(new UserProfileRepository().CreateSingleOrDefault());
        }
    }
}
