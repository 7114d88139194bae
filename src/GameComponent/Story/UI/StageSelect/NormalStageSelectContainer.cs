/*
 * Stage select container for normal worlds. It supplies preload counts of five battle and five
 * scenario rows for the base Initialize. It also lets a caller set the eyecatch's starting
 * position, and it hides the stage rows while handing the eyecatch to a callback.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library.Animation;
using Mana.Model.Story;
using UnityEngine;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // NormalStageSelectContainer
    //   stage select screen container
    //
    public class NormalStageSelectContainer : StageSelectContainer {
        //////////////////////////////////////////////////////////////////////
        // private fields
        private const int _PRELOAD_BATTLE_STAGE_NUM = 5;
        private const int _PRELOAD_SCENARIO_STAGE_NUM = 5;

        //////////////////////////////////////////////////////////////////////
        // public method
        public override int GetPreloadBattleStageNum() {
            return _PRELOAD_BATTLE_STAGE_NUM;
        }

        public override int GetPreloadScenarioStageNum() {
            return _PRELOAD_SCENARIO_STAGE_NUM;
        }

        public void SetWorldPosition(Vector3 position) {
            // Only the eyecatch's initial position is set; this container's own transform is left
            // unchanged.
            _eyecatch.SetInitPosition(position);
        }

        //////////////////////////////////////////////////////////////////////
        // public method
        public void HideWithAnimation(Action<Eyecatch> callback) {
            // With a null callback, the rows' Out animations are only started. The callback below
            // then runs right away with the eyecatch, before those animations end, and this
            // container itself is not deactivated here.
            _HideStageViewList(null);
            if (callback != null) callback(_eyecatch);
        }
    }
}
