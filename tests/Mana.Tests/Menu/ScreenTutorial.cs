using System.Collections;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI.Tutorial;
using Mana.GameComponent.Common.UI.Tutorial.ViewParts;
using Mana.Model.Tutorial;
using Mana.Tests.Services;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// A screen's first-landing tutorial as the master data holds it (the test's input, given to the server stand-in):
    /// one group of two steps under the scene's animation id and trigger, on a black background a tap goes on from:
    /// the navigator's text window with a notice pointing below it, then the window's next text. And the player's taps
    /// through it.
    /// </summary>
    internal static class ScreenTutorial
    {
        public const string FirstText = "Welcome to this screen.";
        public const string NextText = "Tap the button below to begin.";

        /// <summary>The tutorial's rows and their texts on the servers, read by the next start's master data step.</summary>
        public static void Give(uint animationId, TutorialEventTrigger trigger)
        {
            IDictionary Step(long id, TutorialViewActionType view1, TutorialViewActionType view2, string position2)
            {
                return Row(("ID", id), ("AnimationId", (long)animationId), ("GroupId", 1L), ("BattleTrigger", (long)trigger),
                    ("BackgroundType", (long)TutorialBackgroundType.BlackWithClickNext), ("ViewActionType1", (long)view1),
                    ("ViewActionType2", (long)view2), ("ViewPositionText2", position2), ("ViewActionType3", 0L),
                    // A battle's tutorial leaves the player free to play after it.
                    ("LimitModeType", (long)Mana.Model.Battle.TutorialLimitModeType.Free));
            }
            ServerSession.GiveMasters(new[]
            {
                new TutorialBattleAnimationMaster(new ArrayList
                {
                    Step(1, TutorialViewActionType.ShowNaviTextParts, TutorialViewActionType.ShowNoticeParts, "x:0, y:-400, w:300, h:120"),
                    Step(2, TutorialViewActionType.ChangeText, TutorialViewActionType.None, null),
                }),
            });
            // The texts: the navigator's, and the notice's animation (its arrow at the bottom).
            var builder = new FlatBuffers.FlatBufferBuilder(256);
            var entries = new[]
            {
                TutorialBattleAnimationTextMasterRawEntry.CreateTutorialBattleAnimationTextMasterRawEntry(builder, 1,
                    builder.CreateString(FirstText).Value, 0, builder.CreateString("BottomArrow").Value),
                TutorialBattleAnimationTextMasterRawEntry.CreateTutorialBattleAnimationTextMasterRawEntry(builder, 2, builder.CreateString(NextText).Value),
            };
            builder.Finish(TutorialBattleAnimationTextMasterRaw.CreateTutorialBattleAnimationTextMasterRaw(builder,
                TutorialBattleAnimationTextMasterRaw.CreateEntriesVector(builder, entries)));
            ServerSession.GiveTexts(nameof(TutorialBattleAnimationTextMaster), builder.SizedByteArray());
            ServerSession.LoadMasters();
        }

        /// <summary>
        /// The tutorial is shown (the navigator's window with the first text, the notice); two taps on its background go
        /// through its steps, and then nothing of it is left on the screen.
        /// </summary>
        public static void TapThrough(CommonTutorialController controller)
        {
            Assert.True(controller.IsTutorialDisplaying);
            var navigator = controller.GetComponentInChildren<TutorialNaviTextParts>();
            Assert.Equal(FirstText, navigator.CurrentText);
            Assert.NotNull(controller.GetComponentInChildren<TutorialNoticeParts>());
            var background = controller.GetComponentInChildren<TutorialBase>();
            background.ClickBackground();
            EngineLoop.RunFrames(5);
            Assert.Equal(NextText, navigator.CurrentText);
            background.ClickBackground();
            EngineLoop.RunFrames(5);
            Assert.False(controller.IsTutorialDisplaying);
            Assert.Empty(controller.GetComponentsInChildren<AbstractTutorialParts>());
        }

        /// <summary>Nothing of a tutorial is on the screen.</summary>
        public static void AssertNotShown(CommonTutorialController controller)
        {
            Assert.False(controller.IsTutorialDisplaying);
            Assert.Empty(controller.GetComponentsInChildren<AbstractTutorialParts>());
        }
    }
}
