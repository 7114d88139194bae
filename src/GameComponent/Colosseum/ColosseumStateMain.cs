/*
 * State "main" of the colosseum scene. It checks once per frame until the matching controller
 * enters Finding, then moves to "finding", which comes back here when matching ends without a
 * Found result.
 */
using UnityEngine;
using System.Collections;

using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common;
using Mana.GameComponent.Colosseum.Controller;

namespace Mana.GameComponent.Colosseum
{    
    public class ColosseumStateMain : ManaState
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ColosseumStateMain()
        {
            // Must match the string the other states pass to Goto, such as "main" in
            // ColosseumStateInit.
            this.stateName = "main";
        }

        protected override System.Collections.IEnumerator _Coroutine()
        {
            CommonMatchingController matchingController = SceneSingleton<ColosseumSceneController>.Instance.MatchingController;

            while (matchingController.State != PvPViewState.MatchingState.Finding)
            {
                // マッチングの開始まで待つ
                yield return null;
            }

            this.StateMachine.Goto("finding");
        }
    }
}
