/*
 * Switches between ManaState components one at a time. Initialize fills the state list from the
 * components on the same GameObject when the serialized list is empty. Every Goto overload
 * resolves to an instance and ends in Goto(ManaState), which refuses null or unlisted states, ends
 * the current state, records it as the previous one and begins the next, giving each side the
 * other's name. Type lookups try an exact type match before subclasses. In DEBUG or
 * DEBUG_MENU_ENABLED builds, transitions can be kept in a short newest-first history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Common
{
    public class ManaStateMachine : MonoBehaviour
    {
        [SerializeField]
        private string defaultlState;
        
        [SerializeField]
        private List<ManaState> stateList = new List<ManaState>();


        [SerializeField]
        private ManaState currentState;
        public ManaState CurrentState { get { return currentState; } }

        private ManaState _previousState;
        public ManaState PreviousState { get { return _previousState; } }


        [SerializeField]
        private bool _debugLog = false;

        [SerializeField]
        private bool _debugHistory = false;

        /// <summary>
        /// Wraps to 0 after _debugMaxHistoryNum changes; with 10 it runs 1 through 9, then 0.
        /// </summary>
        private int _currentHistory = 0;
        private int _totalStateChangeCount = 0;
        private List<History> _histories;
        [SerializeField]
        private int _debugMaxHistoryNum = 10;

        #region Debug
        /// <summary>
        /// The Conditional attributes drop calls to this method unless DEBUG or DEBUG_MENU_ENABLED
        /// is defined where it is called.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_MENU_ENABLED"), System.Diagnostics.Conditional("DEBUG")]
        private void _LogDebugStateChange(string prev, string next)
        {
            if (_debugLog)
            {
            }

            if (_debugHistory)
            {
                if (_histories == null)
                {
                    _histories = new List<History>();
                }

                History newHistory;
                newHistory.prev = prev;
                newHistory.next = next;
                newHistory.frameCount = Time.frameCount;
                newHistory.realTime = Time.time;
                // Newest entries go to index 0; once the count passes _debugMaxHistoryNum, one
                // entry is removed so the list is back at that size.
                _histories.Insert(0, newHistory);
                if (_histories.Count > _debugMaxHistoryNum)
                {
                    _histories.RemoveAt(_debugMaxHistoryNum - 1);
                }

                _currentHistory = (_currentHistory + 1) % _debugMaxHistoryNum;
                _totalStateChangeCount += 1;
            }
        }

        [System.Serializable]
        private struct History
        {
            public string prev;
            public string next;
            public int frameCount;
            public float realTime;
        }
        #endregion

        

        /// <summary>
        /// ステートマシンの初期化
        /// 所有しているステートおよびスクリプトが初期化時されます
        /// </summary>
        public virtual void Initialize()
        {
            // Does nothing when the list already has entries, so states assigned in the inspector
            // are neither initialized nor given a StateMachine reference here.
            if (stateList.Count == 0)
            {
                // Find all components of type State which are on this GameObject
                ManaState[] tempStates = GetComponents<ManaState>();

                // Initialize the states, add to our list
                foreach (ManaState state in tempStates)
                {
                    // Initialize runs before StateMachine is assigned, so a state's _OnInitialize
                    // cannot reach its machine yet.
                    state.Initialize();
                    state.StateMachine = this;
                    stateList.Add(state);
                }

                if (stateList.Count == 0)
                {
                    // No states
                }
            }
        }

        /// <summary>
        /// 設定した初期ステートに戻します。
        /// </summary>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
        public bool GotoDefault()
        {
            return Goto(defaultlState);
        }


        /// <summary>
        /// 指定したステート名のステートに遷移させます。
        /// </summary>
        /// <param name="stateName">遷移したいステート名</param>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
        public bool Goto(string stateName)
        {
            // Find the state index
            ManaState state = stateList.Find((p) => { return p.StateName == stateName; } );
            // Find returns the first state with this name, or null when none matches.
            if (state == null)
            {
                return false;
            }

            return Goto(state);
        }

        /// <summary>
        /// 指定したステート名のステートに遷移させます。
        /// </summary>
        /// <param name="name">遷移したいステート名</param>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
        public bool Goto<StateClass>(string name) where StateClass : ManaState
        {
            StateClass nextState = GetState<StateClass>(name);
            if (nextState == null)
            {
                return false;
            }

            return Goto(nextState);
        }

        /// <summary>
        /// 指定したステートに遷移させます。
        /// </summary>
        /// <typeparam name="StateClass">遷移したいステートのクラス</typeparam>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
        public bool Goto<StateClass>() where StateClass : ManaState
        {
            StateClass nextState = GetState<StateClass>();
            if (nextState == null)
            {
                return false;
            }

            return Goto(nextState);
        }

        /// <summary>
        /// 指定したステインスタンスに遷移させます。
        /// </summary>
        /// <param name="nextState">遷移したいステートインスタンス</param>
        /// <returns>成功した場合はtrue 失敗した場合はfalse</returns>
        public bool Goto(ManaState nextState)
        {
            if (nextState == null)
            {
                return false;
            }

            // Make sure the state exists
            if (stateList.Contains(nextState) == false)
            {
                return false;
            }
                      
            // The old state ends before the fields change; on the first transition this step is
            // skipped because currentState is null.
            if (currentState != null)
            {
                currentState.EndState(nextState.StateName);
            }
            // Going to the current state again ends and restarts it, and PreviousState then points
            // at that same state.
            _previousState = currentState;
            currentState = nextState;
            // The first state to begin receives an empty string as the previous name.
            currentState.BeginState(_previousState != null ? _previousState.StateName : string.Empty);

            return true;
        }

        /// <summary>
        /// 指定した名前、かつ指定したクラスのステートインスタンスを返します。
        /// </summary>
        /// <typeparam name="StateClass">指定したクラス</typeparam>
        /// <param name="stateName">指定した名前</param>
        /// <returns>条件に当てはまる最初のステート</returns>        
        public StateClass GetState<StateClass>(string stateName) where StateClass : ManaState
        {
            // A null or empty name never matches, not even a state whose StateName is empty.
            if (string.IsNullOrEmpty(stateName))
            {
                return null;
            }

            System.Type stateType = typeof(StateClass);
            // Two passes so an exact type match wins: with [Derived "x", Base "x"] in that order,
            // GetState<Base>("x") returns the second entry, and the first only if the second were
            // absent.
            foreach (ManaState state in stateList)
            {
                if (state.GetType() == stateType && state.StateName == stateName)
                {
                    return state as StateClass;
                }
            }

            foreach (ManaState state in stateList)
            {
                if (state.GetType().IsSubclassOf(stateType) && state.StateName == stateName)
                {
                    return state as StateClass;
                }
            }

            return null;
        }

        /// <summary>
        /// 指定クラスのステートインスタンスを返します。
        /// </summary>
        /// <typeparam name="StateClass">指定したクラス</typeparam>
        /// <returns>条件に当てはまる最初のステート</returns>
        public StateClass GetState<StateClass>() where StateClass : ManaState
        {
            System.Type stateType = typeof(StateClass);
            // Same two-pass order as the named overload: an exact-type state is returned before
            // any earlier subclass instance.
            foreach (ManaState state in stateList)
            {
                if (state.GetType() == stateType)
                {
                    return state as StateClass;
                }
            }

            foreach (ManaState state in stateList)
            {
                if (state.GetType().IsSubclassOf(stateType))
                {
                    return state as StateClass;
                }
            }

            return null;
        }

        /// <summary>
        /// 現在の状態が指定した状態にあるかを判定をします。
        /// </summary>
        /// <param name="inName">状態を比較する名前</param>
        /// <returns>現在の状態と指定した状態が同じ場合はtrue 異なる場合はfalse</returns>
        public bool IsInState(string inName)
        {
            // False whenever no state has begun, whatever name is given.
            return (currentState != null && currentState.StateName == inName);
        }
    }
}
