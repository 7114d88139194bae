/*
 * Stage select container for event worlds. It supplies the pool sizes that the base Initialize
 * preloads, 9 battle rows and 2 scenario rows. It also adds a hide that waits for every current
 * row's Out animation to end before deactivating the whole container.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Story;
using UnityEngine;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // EventStageSelectContainer
    //   stage select view container for EventWorld
    //
    public class EventStageSelectContainer : StageSelectContainer {
        //////////////////////////////////////////////////////////////////////
        // private fields
        private const int _PRELOAD_BATTLE_STAGE_NUM   = 9;
        private const int _PRELOAD_SCENARIO_STAGE_NUM = 2;

        //////////////////////////////////////////////////////////////////////
        // public method
        public override int GetPreloadBattleStageNum() {
            return _PRELOAD_BATTLE_STAGE_NUM;
        }

        public override int GetPreloadScenarioStageNum() {
            return _PRELOAD_SCENARIO_STAGE_NUM;
        }

        //////////////////////////////////////////////////////////////////////
        // public method
        public void HideWithAnimation() {
            // Hide() runs in the callback of _HideStageViewList, which fires after the last row
            // finishes hiding, or immediately when no rows are in use.
            _HideStageViewList(
                () => {
                    this.Hide();
                }
            );
        }
    }
}
