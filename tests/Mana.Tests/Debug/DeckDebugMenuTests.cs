using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Repository.PlayerData;
using Mana.Start;
using Mana.Tests.Battle;
using Mana.Tests.Menu;
using Mana.Tests.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mana.Tests.Debug
{
    /// <summary>The deck scene's debug menu (DeckSceneDebug with the common menu) as the program builds it in a debug build.</summary>
    public class DeckDebugMenuTests : System.IDisposable
    {
        public void Dispose()
        {
            Program.DebugMenu = false;
            SceneManager.SceneLoader = null;
        }

        [Fact]
        public void DeckSceneDebugMenu_GivesEveryUsableCardButTheOnesExcepted_IgnoresAMistypedGuardian()
        {
            MenuScene.NewPlayer();
            Program.UseResources();
            var cards = new UserCardPossessionRepository().CreateAll().ToDictionary(card => card.CardId, card => card.Num);
            Program.DebugMenu = true;
            Program.BuildScene("Deck");
            EngineLoop.RunFrames(2);
            var menu = UnityEngine.Object.FindObjectOfType<DeckSceneDebug>();
            var loaded = new List<string>();
            SceneManager.SceneLoader = loaded.Add;
            // What the deck screen itself raised as it started is its own (its scene file); the menu's taps add nothing.
            int before = EngineLoop.Exceptions.Count;

            // A guardian id that does not parse releases nothing and sends nothing.
            DebugMenuTaps.Tap(menu, "Release\nGuardian", "x");
            Assert.Equal(0, SakashoServer.PendingAnswers);

            // Every usable card but Bolt: two more each, saved on the server; then the deck scene opens again.
            DebugMenuTaps.Tap(menu, "GetAllCard\nExcept Ids", BattleMasterData.Bolt.ToString());
            EngineLoop.RunFrames(3);
            Assert.True(EngineLoop.Exceptions.Count == before, string.Join("\n", EngineLoop.Exceptions.Skip(before).Select(e => e.ToString())));
            Assert.Equal(new[] { "DeckScene" }, loaded);
            ServerSession.LoadPlayerData();
            var repository = new UserCardPossessionRepository();
            Assert.Null(repository.CreateByCardId(BattleMasterData.Bolt));
            Assert.Equal(cards.TryGetValue(BattleMasterData.Soldier, out int soldiers) ? soldiers + 2 : 2, repository.CreateByCardId(BattleMasterData.Soldier).Num);
        }
    }
}
