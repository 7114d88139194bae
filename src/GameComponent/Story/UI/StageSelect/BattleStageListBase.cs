/*
 * A stage row for battle stages. On top of the shared StageListBase setup, it writes the stage's
 * name, description and type description into text fields. If a guardian image is wired up, it
 * also loads the enemy guardian's character-stage texture into it.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library.Animation;
using Mana.Model.Story;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // BattleStageListBase
    //   stage list component for battle stage
    //
    public class BattleStageListBase : StageListBase {
        [SerializeField] private Text _stageNameText;
        [SerializeField] private Text _stageDescriptionText;
        [SerializeField] private Text _stageTypeDescriptionText;

        [SerializeField] private RawImage _guardianImage;

        //////////////////////////////////////////////////////////////////////
        // public methods
        public override void SetStage(StoryStage stage) {
            // Base setup runs first: it deactivates the row, zeroes its alpha, stores the stage
            // and sets the new and clear badges.
            base.SetStage(stage);

            _stageNameText.text = stage.StageModel.Name;
            _stageDescriptionText.text = stage.StageModel.Description;
            _stageTypeDescriptionText.text = stage.StageModel.StageTypeDescription;

            // The guardian image is optional in the prefab; when it is absent, no texture is
            // loaded and EnemyGuardianModel is not read at all.
            if (_guardianImage != null) {
                _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(
                    ResourceManager.TextureType.CharacterStage,
                    stage.EnemyGuardianModel.CharacterId        
                );
            }
        }
    }
}
