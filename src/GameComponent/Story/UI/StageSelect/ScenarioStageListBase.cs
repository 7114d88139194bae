/*
 * Stage row for scenario stages: after the shared StageListBase setup it fills in only the stage
 * name and the stage type description.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library.Animation;
using Mana.Model.Story;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // ScenarioStageListBase
    //   stage list component for secenario stage
    //
    public class ScenarioStageListBase : StageListBase {
        [SerializeField] private Text _stageNameText;
        [SerializeField] private Text _stageTypeDescriptionText;

        //////////////////////////////////////////////////////////////////////
        // public methods
        public override void SetStage(StoryStage stage) {
            // Must run first so the row is inactive and transparent and its badges are set before
            // the texts change.
            base.SetStage(stage);

            _stageNameText.text = stage.StageModel.Name;
            _stageTypeDescriptionText.text = stage.StageModel.StageTypeDescription;
        }
    }
}
