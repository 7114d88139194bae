/*
 * Builds three of the program's test scenes with Program.BuildScene and drives each one: TestGacha
 * through taps on its debug menu and its skip button, TestDustEffect and TestUnlockWorld through
 * their roots' own methods. Every test resets the engine loop and loads resources before building,
 * then runs a few frames so the scene starts. Each test then checks animator states or open
 * windows and asserts that no exception was recorded.
 */
using System.Linq;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.Library.Animation;
using Mana.Scene;
using Mana.Start;
using Mana.Tests.Menu;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Debug
{
    /// <summary>The test scenes of src/Scene as the program builds them, each doing what it is there to show.</summary>
    public class TestScenesTests
    {
        /// <summary>
        /// Puts every exception the engine loop recorded on its own line, as the message of a
        /// failed assertion.
        /// </summary>
        private static string Errors()
        {
            return string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString()));
        }

        [Fact]
        public void TestGacha_ItsMenuPlaysACardOpeningOfTheRarityTyped_AboveLegendaryTheRankUp_ATapAtATime()
        {
            // Clears what earlier tests recorded, so the exception counts below only count this
            // scene's.
            EngineLoop.Reset();
            Program.UseResources();
            // Must be on before BuildScene for the debug menu to be added; the finally turns it
            // off so later builds get none.
            Program.DebugMenu = true;
            try
            {
                var root = Program.BuildScene("TestGacha");
                EngineLoop.RunFrames(2);
                var menu = root.GetComponent<TestGachaSceneDebug>();
                // The card opening and its card and camera animators, taken from the root under
                // these field names.
                var opening = MenuScene.Get<GachaMovieResultCardDetailContainer>(root.GetComponent<TestGachaRoot>(), "_gachaMovieResultCardDetailContainer");
                var card = MenuScene.Get<AnimatorHandler>(opening, "_cardAnimatorHandler");
                var camera = MenuScene.Get<AnimatorHandler>(opening, "_cameraAnimatorHandler");

                // Rarity 2 opens as a plain card.
                DebugMenuTaps.Tap(menu, "Rarity(1-6)", "2");
                // Two frames let the tapped opening start before its animations are read.
                EngineLoop.RunFrames(2);
                Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
                Assert.True(card.IsCurrentAnimation("Open"));
                Assert.True(camera.IsCurrentAnimation("CameraDefault"));

                // 7 is past the rarities: it plays the legendary with the rank-up; each tap opens the next of the three.
                DebugMenuTaps.Tap(menu, "Rarity(1-6)", "7");
                EngineLoop.RunFrames(2);
                Assert.True(root.GetComponent<TestGachaRoot>().RankupEffect);
                Assert.True(card.IsCurrentAnimation("OpenLegend"));
                var skip = MenuScene.Get<GachaMovieSkip>(root.GetComponent<TestGachaRoot>(), "_gachaMovieSkip");
                // Three clicks, one per opening; the camera check after the loop shows the last
                // one was reached.
                for (int i = 0; i < 3; i++)
                {
                    skip.OnClick();
                    EngineLoop.RunFrames(2);
                }
                Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
                Assert.True(camera.IsCurrentAnimation("CameraLegend"));
            }
            finally
            {
                Program.DebugMenu = false;
            }
        }

        [Fact]
        public void TestDustEffect_ShowsTheCardBreakAndCreateToasts()
        {
            EngineLoop.Reset();
            Program.UseResources();
            var root = Program.BuildScene("TestDustEffect").GetComponent<TestDustEffectRoot>();
            EngineLoop.RunFrames(2);

            root.ShowCardListBreakToastModalWindow();
            root.ShowCardListCreateToastWindow();
            // Both toasts are shown before the frames run, so both must still be open together at
            // the check.
            EngineLoop.RunFrames(3);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.True(UnityEngine.Object.FindObjectOfType<CardListBreakToastWindow>().IsOpen);
            Assert.True(UnityEngine.Object.FindObjectOfType<CardListCreateToastWindow>().IsOpen);
        }

        [Fact]
        public void TestUnlockWorld_PlaysTheWorldButtonsUnlock_AgainWithANewButton()
        {
            EngineLoop.Reset();
            Program.UseResources();
            var root = Program.BuildScene("TestUnlockWorld").GetComponent<TestUnlockWorldRoot>();
            EngineLoop.RunFrames(2);

            root.UnlockAnimation();
            EngineLoop.RunFrames(2);
            var first = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Story.UI.WorldSelect.WorldButton>();
            Assert.True(first.GetComponent<AnimatorHandler>().IsCurrentAnimation("Unlock"));
            // The second unlock replaces the world button rather than adding a second one.
            root.UnlockAnimation();
            EngineLoop.RunFrames(2);
            Assert.True(EngineLoop.Exceptions.Count == 0, Errors());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Mana.GameComponent.Story.UI.WorldSelect.WorldButton>());
            // A destroyed Unity object compares as false, so this shows the first button is gone.
            Assert.False(first);
        }
    }
}
