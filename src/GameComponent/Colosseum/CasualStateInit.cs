/*
 * Initial state of the casual scene's state machine: its coroutine runs
 * CasualSceneController.Initialize once, then switches to the "main" state before finishing.
 */
using System.Collections;
using Mana.GameComponent.Casual.Controller;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Colosseum
{
    public class CasualStateInit : ManaState
    {
        public CasualStateInit()
        {
            stateName = "init";
        }

        override protected IEnumerator _Coroutine()
        {
            SceneSingleton<CasualSceneController>.Instance.Initialize();
            StateMachine.Goto("main");
            yield break;
        }
    }

}
