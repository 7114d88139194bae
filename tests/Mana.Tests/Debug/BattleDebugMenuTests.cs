using System.Linq;
using Mana.GameComponent.ManaDebug.DebugMenu;
using UnityEngine;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.Debug
{
    /// <summary>
    /// The battle scene's debug menu (BattleSceneDebug) on the root of a CPU battle started from BattleRoot: the
    /// opponent's "Add Damage" forces the win, which the rules engine then declares.
    /// </summary>
    [Collection("Battle")]
    public class BattleDebugMenuTests
    {
        [Fact]
        public void BattleSceneDebugMenu_DamagingTheOpponentToDeath_EndsTheBattleInTheWin()
        {
            var deck = Enumerable.Repeat(new[] { Soldier, Giant, Bolt }, 6).SelectMany(cards => cards).ToArray();
            // A debug build's battle scene holds the menu (and the EventSystem it turns off while open) on its root.
            Mana.Start.Program.DebugMenu = true;
            Mana.Tests.BattleScene.BattleScene scene;
            try
            {
                scene = Mana.Tests.BattleScene.BattleScene.Start(deck, deck, selfLife: 20, cpuLife: 20);
            }
            finally
            {
                Mana.Start.Program.DebugMenu = false;
            }
            var menu = scene.Root.GetComponent<BattleSceneDebug>();

            EngineLoop.RunUntil(() => scene.StateName == "main" && scene.BattleInfo.IsSelfTurn() && scene.SceneController.ViewCommandCount() == 0, 3000);
            Assert.Equal("main", scene.StateName);
            Assert.Contains("Win", DebugMenuTaps.Buttons(menu));

            // The opponent's Add Damage (the menu's second one) takes the CPU guardian's whole life.
            var info = scene.BattleInfo;
            DebugMenuTaps.Tap(menu, "Add Damage", "20");
            Assert.True(info.OpponentUser.IsDead());
            Assert.False(info.SelfUser.IsDead());

            // The player ends the turn; the engine finds the CPU dead and the battle goes to its result.
            scene.SceneController.TurnEnd(info.SelfUser.UserId, false);
            EngineLoop.RunUntil(() => scene.StateName == "result", 3000);
            Assert.Equal("result", scene.StateName);
            Assert.True(scene.BattleInfo.IsGameOver);
            Assert.True(scene.BattleInfo.OpponentUser.IsDead());
            Assert.False(scene.BattleInfo.SelfUser.IsDead());
        }
    }
}
