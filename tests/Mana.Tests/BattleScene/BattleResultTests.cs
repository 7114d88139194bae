using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Battle.UI.Result;
using Mana.Repository.PlayerData;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// A story (CPU) battle switched into as the screens switch, played on the screen's handlers to its result, and the
    /// result state run to its end: the result modals tapped through and the result saved on the server.
    /// </summary>
    [Collection("Battle")]
    public class BattleResultTests
    {
        [Fact]
        public void StoryBattle_PlayedFromHand_ResultRunsToItsEndAndIsSaved()
        {
            var scene = BattleScene.Start(
                Enumerable.Repeat(new[] { Soldier, Soldier, Giant }, 6).SelectMany(cards => cards).ToArray(),
                Enumerable.Repeat(new[] { Soldier, Soldier, Giant }, 6).SelectMany(cards => cards).ToArray(),
                selfLife: 20, cpuLife: 4);
            Assert.True(string.IsNullOrEmpty(new UserProfileRepository().CreateSingleOrDefault().LastBattleDateTime));
            var taps = new List<string>();
            StoryBattleResultModal storyModal = null;
            EngineLoop.AfterUpdate += () =>
            {
                string tap = scene.PlayerTap();
                if (tap != null)
                {
                    taps.Add(tap);
                }
                // The result modal's screen tap, once it is open.
                var modal = UnityEngine.Object.FindObjectOfType<BattleResultModal>();
                if (modal != null && modal.IsOpen && storyModal == null)
                {
                    modal.OnScreenClick();
                }
                storyModal = storyModal ?? UnityEngine.Object.FindObjectOfType<StoryBattleResultModal>();
            };

            EngineLoop.RunUntil(() => storyModal != null && storyModal.IsOpen, 8000);

            Assert.Empty(EngineLoop.Exceptions);
            Assert.Equal("result", scene.StateName);
            Assert.Contains("drop", taps);
            Assert.Contains("attack", taps);
            Assert.Contains("guardian power", taps);
            Assert.True(scene.BattleInfo.OpponentUser.IsDead());
            Assert.NotNull(storyModal);
            // Saved on the server: a later start of the game reads the battle's time in the player's profile.
            ServerSession.LoadPlayerData();
            Assert.False(string.IsNullOrEmpty(new UserProfileRepository().CreateSingleOrDefault().LastBattleDateTime));
        }
    }
}
