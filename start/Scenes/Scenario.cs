// The scenario scene's file (ScenarioScene): the stage-clear window's reward window and its description. Art stays
// blank.
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI.Modal;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void Scenario(SceneWiring wiring, GameObject root)
        {
            wiring
                .Prefab("StoryScenarioResultModal._achievementWindowPrefab", typeof(AchievedWindow))
                .Prefab("DescriptionModalWindow._descriptionModalPrefab", typeof(AchievedDescriptionWindow));
        }
    }
}
