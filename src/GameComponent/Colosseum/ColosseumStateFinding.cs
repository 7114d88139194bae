/*
 * State "finding" of the colosseum scene. It polls the matching controller every frame while
 * matching is still Finding. It then starts the battle transition if the result is Found and
 * returns to "main" for any other result.
 */
using UnityEngine;

using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common;
using Mana.GameComponent.Colosseum.Controller;

namespace Mana.GameComponent.Colosseum
{    
    public class ColosseumStateFinding : ManaState
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ColosseumStateFinding()
        {
            this.stateName = "finding";
        }

        protected override System.Collections.IEnumerator _Coroutine()
        {
            CommonMatchingController matchingController = SceneSingleton<ColosseumSceneController>.Instance.MatchingController;
            ColosseumTransitionController transitionController = SceneSingleton<ColosseumSceneController>.Instance.TransitionController;
            
            // yield return null waits one frame between checks, so this loop never blocks a frame.
            while (matchingController.State == PvPViewState.MatchingState.Finding)
            {
                // マッチング判定が終わるまで待つ
                yield return null;
            }

            if (matchingController.State == PvPViewState.MatchingState.Found)
            {
                transitionController.GoToBattle();
            }
            else
            {
                this.StateMachine.Goto("main");
            }
        }
    }
}
