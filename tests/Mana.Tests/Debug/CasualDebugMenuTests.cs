using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Repository.PlayerData;
using Mana.Start;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mana.Tests.Debug
{
    /// <summary>
    /// The casual scene's debug menu (CasualDebug, with the common menu of CommonSceneDebug) on the scene's
    /// root, started by the root as a debug build starts it, for a player signed in on the server stand-in.
    /// </summary>
    public class CasualDebugMenuTests
    {
        /// <summary>The casual scene as the start builds it in a debug build (its debug menu on the root); the root starts the menu.</summary>
        internal static CasualDebug BuildCasualScene()
        {
            Program.UseResources();
            Program.DebugMenu = true;
            try
            {
                return Program.BuildScene("Casual").GetComponent<CasualDebug>();
            }
            finally
            {
                Program.DebugMenu = false;
            }
        }

        [Fact]
        public void CasualSceneDebugMenu_SetsCoinsOnTheServer_IgnoresAMistypedNumber_AndGoesToTheTitle()
        {
            uint playerId = PlayerServiceTests.NewInitializedPlayer(Mana.Tests.Deck.CasualSceneTests.CasualMasters().ToArray());
            var loaded = new List<string>();
            SceneManager.SceneLoader = loaded.Add;
            try
            {
                CasualDebug menu = BuildCasualScene();
                EngineLoop.RunFrames(2);
                Assert.Empty(EngineLoop.Exceptions);
                Assert.Contains("Set Num\nCoin", DebugMenuTaps.Buttons(menu));
                Assert.Contains("NpcId", DebugMenuTaps.Buttons(menu));

                // Coins typed in the menu are saved with the profile on the server: a later read sees them.
                DebugMenuTaps.Tap(menu, "Set Num\nCoin", "500");
                EngineLoop.RunFrames(3);
                ServerSession.LoadPlayerData();
                Assert.Equal(500, new UserProfileRepository().CreateSingleOrDefault().CoinNum);
                Assert.Equal(playerId, new UserProfileRepository().CreateSingleOrDefault().SakashoUserId);

                // A number that does not parse changes nothing and sends nothing.
                DebugMenuTaps.Tap(menu, "Set Num\nCoin", "five hundred");
                Assert.Equal(0, SakashoServer.PendingAnswers);
                EngineLoop.RunFrames(3);
                ServerSession.LoadPlayerData();
                Assert.Equal(500, new UserProfileRepository().CreateSingleOrDefault().CoinNum);

                // An opponent guardian id that does not parse starts no battle.
                DebugMenuTaps.Tap(menu, "Opponent\nGuardianId", "x");
                Assert.Empty(loaded);

                // The common menu's Title button switches to the title scene.
                DebugMenuTaps.Tap(menu, "Title");
                Assert.Equal(new[] { "TitleScene" }, loaded);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                SceneManager.SceneLoader = null;
            }
        }
    }
}
