using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using UnityEngine;
using UnityEngine.EventSystems;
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
            var scene = Mana.Tests.BattleScene.BattleScene.Start(deck, deck, selfLife: 20, cpuLife: 20);
            // The player's profile, which the common debug menu reads (the title's sign-up makes it).
            HeapManager.Put(new TitleMaster(new ArrayList { new Dictionary<string, object> { ["ID"] = 1L, ["IsInitialUnlocked"] = true } }).CloneRaw());
            new UserProfileRepository().Store(new UserProfileModel(1, "Self", 1, SakashoLoginSetting.PlayerId, 0, 0, 0, false, false, false, 0, 0,
                "2026/01/01 12:00:00", string.Empty, string.Empty, false), new StorableDaoTransaction());
            // The menu and the EventSystem it turns off while open, on the root as the scene file holds them.
            var eventSystem = new GameObject("EventSystem");
            eventSystem.transform.SetParent(scene.Root.transform);
            eventSystem.AddComponent<EventSystem>();
            var menu = scene.Root.AddComponent<BattleSceneDebug>();

            EngineLoop.RunUntil(() => scene.StateName == "main" && scene.BattleInfo.IsSelfTurn() && scene.SceneController.ViewCommandCount() == 0, 3000);
            Assert.Equal("main", scene.StateName);
            Assert.Contains("Win", DebugMenuTaps.Buttons(menu));

            // The damage effect as its prefab holds it: the animator its one animation plays on.
            var damageEffect = Resources.Load<GameObject>("Prefabs/BattleScene/Effect/Damage/EffectDamageFieldCard");
            damageEffect.AddComponent<Animator>();
            damageEffect.AddComponent<Mana.Library.Animation.AnimatorHandler>();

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
