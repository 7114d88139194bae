// The scenario scene's file (ScenarioScene): the layers its parts are placed in, the stage-clear window's reward window
// and its description. Art stays blank.
using System;
using System.Linq;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Scenario.UI.ScenarioParts;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void Scenario(SceneWiring wiring, GameObject root)
        {
            wiring
                // The layers, back to front, each named as the parts' parent type that places a part in it.
                .Override("ScenarioMainContainer._scenarioLayerTransformList", owner => Enum.GetNames(typeof(AbstractScenarioParts.ScenarioPartsParentType))
                    .Select(layer => _Child(owner, layer).transform).ToList())
                .Prefab("StoryScenarioResultModal._achievementWindowPrefab", typeof(AchievedWindow))
                .Prefab("DescriptionModalWindow._descriptionModalPrefab", typeof(AchievedDescriptionWindow));
        }
    }
}
