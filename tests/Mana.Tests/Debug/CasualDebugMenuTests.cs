using System.Collections;
using System.Collections.Generic;
using Mana.Dao.MasterData;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Repository.PlayerData;
using Mana.Start;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Debug
{
    /// <summary>
    /// The casual scene's debug menu (CasualDebug, with the common menu of CommonSceneDebug) on the scene's
    /// root, started by the root as a debug build starts it, for a player signed in on the server stand-in.
    /// </summary>
    public class CasualDebugMenuTests
    {
        /// <summary>
        /// What the casual scene reads on its start beside the player's data: the realtime server's application, the
        /// PvP and matching settings (and these), the player's rank and the rank match open now.
        /// </summary>
        internal static TeldaRel.Transaction.Dao[] CasualMasters(params IDictionary[] settings)
        {
            var various = new ArrayList
            {
                Row(("ID", 1L), ("Key", "DENIED_ACCESS_PVP"), ("Value", "NO")),
                Row(("ID", 2L), ("Key", "STOP_CPU_MATCHING_RANK_ID"), ("Value", "100")),
                Row(("ID", 3L), ("Key", "BEGINNER_MATCHING_THRESHOLD_RANK_ID"), ("Value", "0")),
            };
            various.AddRange(settings);
            return new TeldaRel.Transaction.Dao[]
            {
                new MultiplayServerMaster(new ArrayList { Row(("ID", 1L), ("SakashoGameId", SakashoLoginSetting.SakashoGameId), ("MultiplayServerAppId", "casual-app")) }),
                new VariousMaster(various),
                new RankMaster(new ArrayList
                {
                    Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                    Row(("ID", 114L), ("NextRankId", 113L), ("PreviousRankId", 115L), ("StarBaseNum", 3L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
                }),
                new RankMatchMaster(new ArrayList
                {
                    Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", "2000/01/01 00:00:00"), ("EndTime", "2099/12/31 23:59:59")),
                }),
            };
        }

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
            uint playerId = PlayerServiceTests.NewInitializedPlayer(CasualMasters());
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
