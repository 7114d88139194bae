/*
 * Shared base for a stage row in the stage select list. SetStage deactivates the row, makes it
 * fully transparent, keeps the stage and sets the new and clear badges. Show reactivates the row
 * and plays the In animation; Hide plays Out and deactivates the row when it ends, and each passes
 * its callback along. The button handlers raise events carrying the stored stage, which the select
 * container forwards together with its world and episode.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Story.UI.Common;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Story;
using UnityEngine;

namespace Mana.GameComponent.Story.UI.StageSelect {
    ////////////////////////////////////////////////////////////////////////////////
    // StageListBase
    //   stage list base
    //
    public abstract class StageListBase : GameBehaviour {
        //////////////////////////////////////////////////////////////////////
        // events
        public event Action<StoryStage> onStageClicked = (_) => {};
        public event Action<StoryStage> onStageDetailClicked = (_) => {};

        //////////////////////////////////////////////////////////////////////
        // serialized fields
        [SerializeField] protected GameObject _newBadgeObject;
        [SerializeField] protected GameObject _clearBadgeObject;
        [SerializeField] protected AnimatorHandler _stageListBaseHandler;
        [SerializeField] protected CanvasGroup _stageCanvasGroup;

        //////////////////////////////////////////////////////////////////////
        // protected fields
        protected StoryStage _stage;

        //////////////////////////////////////////////////////////////////////
        // private types
        private enum _Trigger {
            In,
            Out,
        }

        //////////////////////////////////////////////////////////////////////
        // public methods
        public virtual void SetStage(StoryStage stage) { 
            CachedGameObject.SetActive(false);

            _stageCanvasGroup.alpha = 0.0f; // this progress set to 1.0f after all setup is completed

            _stage = stage;
            _newBadgeObject.SetActive(_stage.IsNew());
            _clearBadgeObject.SetActive(_stage.IsCleared());
        }

        public void Show(Action nextCallback) {
            CachedGameObject.SetActive(true);
            // PlayWithNext receives the follow-up so the container can chain rows: each row's
            // callback starts the next row's Show.
            _stageListBaseHandler.PlayWithNext(_Trigger.In.ToString(), 
                () => {
                    CallbackUtil.Run(nextCallback);
                }
            );
        }

        public void Hide(Action callback) {
            _stageListBaseHandler.Play(_Trigger.Out.ToString(), 
                () => {
                    // The row is deactivated only when the Out animation calls back, so it stays
                    // visible while animating out.
                    CachedGameObject.SetActive(false);
                    CallbackUtil.Run(callback);
                }
            );
        }

        public void ClickStageButton() {
            // Passes the stage stored by SetStage; before any SetStage call the field is still
            // null.
            onStageClicked(_stage);
        }

        public void ClickStageDetailButton() {
            onStageDetailClicked(_stage);
        }
    }
}
