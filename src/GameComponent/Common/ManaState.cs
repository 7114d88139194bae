/*
 * Base MonoBehaviour for one state owned by ManaStateMachine, which calls Initialize once,
 * BeginState on entry and EndState on exit; subclasses override the underscored hooks. BeginState
 * runs _OnBeginState at once but only schedules _Coroutine through Invoke. EndState cancels any
 * pending invoke and stops the coroutine before _OnEndState, so a state left before the delay
 * elapses never starts its coroutine. SendEvent forwards an event to _HandleEvent only when
 * DoHandleEvent accepts its ID, and the base class accepts none.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Mana.Framework;
using Mana.Resource;

namespace Mana.GameComponent.Common
{
    public class ManaState : MonoBehaviour
    {
        [SerializeField]
        protected string stateName;
        public string StateName { get { return stateName; } }

        // Reference back to the owning state machine object
        // Inserted automatically by ManaStateMachine when the 
        // state is initialized
        public ManaStateMachine StateMachine;
      
        public void Initialize()
        {
            _OnInitialize();
        }

        public void BeginState(string previousState)
        {
            _OnBeginState(previousState);
            // The coroutine starts about 0.001 seconds later via _CreateCoroutine, by name, so
            // EndState can stop it with the same name.
            Invoke("_CreateCoroutine", 0.001f);
        }

        public void EndState(string nextState)
        {
            CancelInvoke();
            StopCoroutine("_Coroutine");
            _OnEndState(nextState);
        }

        public bool SendEvent(BattleStateEvParam evParam)
        {
            if (DoHandleEvent(evParam.ID))
            {
                return _HandleEvent(evParam);
            }
            return false;
        }

        public bool IsA<StateClass>() where StateClass : ManaState
        {
            System.Type type = this.GetType();
            System.Type classType = typeof(StateClass);
            // True for StateClass itself or any type derived from it; a base class of this state's
            // type gives false.
            return (type == classType) || (type.IsSubclassOf(classType));
        }
        
        public void GotoThis()
        {
            StateMachine.Goto(this);
        }

        virtual public bool DoHandleEvent(int eventID)
        {
            return false;
        }
        
        virtual protected void _OnInitialize()
        {
        }

        virtual protected void _OnBeginState(string previousState)
        {
        }

        virtual protected void _OnEndState(string nextState)
        {
        }

        virtual protected IEnumerator _Coroutine()
        {
            yield break;
        }
        
        virtual protected bool _HandleEvent(BattleStateEvParam evParam)
        {
            return true;
        }

        private void _CreateCoroutine()
        {
            StartCoroutine("_Coroutine");
        }
    }
}
