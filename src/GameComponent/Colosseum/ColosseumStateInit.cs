/*
 * Entry state "init" of the colosseum scene. It moves straight to "main" and ends without waiting
 * a frame, so no work happens in this state.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using UnityEngine;

namespace Mana.GameComponent.Colosseum
{    
    public class ColosseumStateInit : ManaState
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ColosseumStateInit()
        {
            this.stateName = "init";
        }

        protected override System.Collections.IEnumerator _Coroutine()
        {            
            // メインビューへ
            this.StateMachine.Goto("main");
            yield break;
        }
    }
}
