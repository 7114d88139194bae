/*
 * Routes pointer events on the target-choice area through a state machine with three states:
 * Default, WaitForChoosing and GameOver. Awake builds one instance of each and keeps them in
 * _stateMap. Each pointer callback stores its event data and forwards it to the current state, and
 * only WaitForChoosing reacts, raising onChoice on a click. Callers switch states with
 * OnEnterWaitForChoosing and OnExitWaitForChoosing, and OnGameIsOver moves any state to GameOver,
 * whose entry raises onGameIsOver. Every transition runs the old state's exit hook, swaps
 * _currentState, then runs the new state's entry hook.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Collections.Generic;
using Game = Mana.Framework.GameComponent;
using Event = Mana.GameComponent.Common.Event;

namespace Mana.GameComponent.Battle.UI.ChoiceTarget
{
    //------------------------------ ChoiceTargetContainerTouchHandler -------------
    /// <summary>
    /// 対象選択UIのタッチ操作ハンドラ
    /// 
    /// 振り向き操作および対象選択を行うために使用する。
    /// </summary>
    public class ChoiceTargetContainerTouchHandler : GameBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler, IDragHandler
    {
        #region State
        /// <summary>
        /// 状態種別
        /// </summary>
        private enum _State : byte
        {
            /// <summary>
            /// Values start at 1 and are cast to byte as keys into _stateMap, so each member needs
            /// its own entry added in Awake.
            /// </summary>
            Default = 1,                // 通常
            WaitForChoosing = 2,        // フィールドのタッチ待ち状態
            GameOver = 3,               // ゲーム終了状態
        }
        #endregion

        #region field
        /// <summary>
        /// 現在の対象に受け渡すために作成したイベントデータのキャッシュ。
        /// </summary>
        private PointerEventData _currentEventData;
        #endregion

        #region StateBase
        /// <summary>
        /// 状態基底
        /// </summary>
        private abstract class StateBase
        {
            /// <summary>
            /// ChoiceTargetContainerTouchHandler
            /// </summary>
            protected ChoiceTargetContainerTouchHandler _choiceTargetContainerTouchHandler;

            /// <summary>
            /// 状態
            /// </summary>
            protected _State _state;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="choiceTargetContainerTouchHandler"></param>
            public StateBase(ChoiceTargetContainerTouchHandler choiceTargetContainerTouchHandler)
            {
                // Each state keeps a reference to its owner so it can reach _stateMap,
                // _currentState and the owner's events.
                _choiceTargetContainerTouchHandler = choiceTargetContainerTouchHandler;
            }

            /// <summary>
            /// 他状態への遷移管理
            /// </summary>
            /// <param name="nextState"></param>
            public void GoToNextState(_State nextState)
            {
                // A request for the state this instance already represents is ignored, and neither
                // hook runs. For example, a second OnGameIsOver while in GameOver does not raise
                // onGameIsOver again.
                if (_state == nextState)
                {
                    return;
                }

                _OnExit();

                // The target comes from the owner's map, so state instances are reused across
                // transitions. A key missing from the map would throw KeyNotFoundException here,
                // after _OnExit has already run.
                var nextStateClass = _choiceTargetContainerTouchHandler._stateMap[(byte)nextState];
                _choiceTargetContainerTouchHandler._currentState = nextStateClass;

                // _currentState is updated before _OnEnter, so an entry hook that calls back into
                // the owner sees the new state.
                nextStateClass._OnEnter();
            }

            /// <summary>
            /// 長押し
            /// </summary>
            /// <param name="longPress"></param>
            public virtual void OnLongPress(Event.LongPress longPress)
            {
            }

            /// <summary>
            /// ドラッグ
            /// </summary>
            /// <param name="eventData"></param>
            public virtual void OnDrag(PointerEventData eventData)
            {
            }

            /// <summary>
            /// クリック
            /// </summary>
            /// <param name="eventData"></param>
            public virtual void OnPointerClick(PointerEventData eventData)
            {
            }

            /// <summary>
            /// タッチ開始
            /// </summary>
            /// <param name="eventData"></param>
            public virtual void OnPointerDown(PointerEventData eventData)
            {
            }

            /// <summary>
            /// タッチ終了
            /// </summary>
            /// <param name="eventData"></param>
            public virtual void OnPointerUp(PointerEventData eventData)
            {
            }

            /// <summary>
            /// ゲーム終了
            /// </summary>
            public virtual void OnGameOver()
            {
                // Shared by all three states: each moves to GameOver, and GameOver itself hits the
                // same-state check and stays put.
                GoToNextState(_State.GameOver);
            }

            /// <summary>
            /// アプリケーションの一時停止
            /// </summary>
            /// <param name="pauseStatus"></param>
            public virtual void OnApplicationPause(bool pauseStatus)
            {

            }

            /// <summary>
            /// 状態に入る
            /// </summary>
            protected virtual void _OnEnter()
            {
            }

            /// <summary>
            /// 状態を出る
            /// </summary>
            protected virtual void _OnExit()
            {
            }
        }
        #endregion

        #region StateClass
        /// <summary>
        /// 通常状態
        /// </summary>
        private class Default : StateBase
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="choiceTargetContainerTouchHandler"></param>
            public Default(ChoiceTargetContainerTouchHandler choiceTargetContainerTouchHandler)
                : base(choiceTargetContainerTouchHandler)
            {
                // The _state set in each constructor is the value GoToNextState compares against.
                _state = _State.Default;
            }
        }

        /// <summary>
        /// フィールドのタッチ待ち状態
        /// </summary>
        private class WaitForChoosing : StateBase
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="choiceTargetContainerTouchHandler"></param>
            public WaitForChoosing(ChoiceTargetContainerTouchHandler choiceTargetContainerTouchHandler)
                : base(choiceTargetContainerTouchHandler)
            {
                // Only this state overrides OnPointerClick, raising onChoice with the click's
                // event data. onChoice has no default handler, so a subscriber must exist before
                // entering this state.
                _state = _State.WaitForChoosing;
            }

            /// <summary>
            /// クリック
            /// 
            /// つまり、セルをtapしたとき
            /// </summary>
            /// <param name="eventData"></param>
            public override void OnPointerClick(PointerEventData eventData)
            {
                // 選択確定のコールバックを呼び出し、チェーンを終了する
                _choiceTargetContainerTouchHandler.onChoice(eventData);
            }
        }

        /// <summary>
        /// ゲーム終了状態
        /// </summary>
        private class GameOver : StateBase
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="choiceTargetContainerTouchHandler"></param>
            public GameOver(ChoiceTargetContainerTouchHandler choiceTargetContainerTouchHandler)
                : base(choiceTargetContainerTouchHandler)
            {
                _state = _State.GameOver;
            }

            /// <summary>
            /// 状態に入る
            /// </summary>
            protected override void _OnEnter()
            {
                // Raises onGameIsOver on each entry into GameOver. The event has no default
                // handler, so it needs a subscriber.
                _choiceTargetContainerTouchHandler.onGameIsOver();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// タッチ選択
        /// </summary>
        public event Action<PointerEventData> onChoice;

        /// <summary>
        /// ゲーム終了
        /// </summary>
        public event Action onGameIsOver;
        #endregion

        #region
        /// <summary>
        /// 状態一覧
        /// </summary>
        private IDictionary<byte, StateBase> _stateMap
            = new Dictionary<byte, StateBase>();

        /// <summary>
        /// 現在の状態
        /// </summary>
        private StateBase _currentState;
        #endregion

        #region
        private void Awake()
        {
            // Every state is created up front, and GoToNextState only looks them up.
            _stateMap[(byte)_State.Default] = new Default(this);
            _stateMap[(byte)_State.WaitForChoosing] = new WaitForChoosing(this);

            _stateMap[(byte)_State.GameOver] = new GameOver(this);

            // Starts in Default, so clicks before OnEnterWaitForChoosing do nothing.
            _currentState = _stateMap[(byte)_State.Default];
        }
        #endregion

        #region
        /// <summary>
        /// フィールド選択状態に遷移
        /// </summary>
        public void OnEnterWaitForChoosing()
        {
            // Relies on Awake having set _currentState.
            _currentState.GoToNextState(_State.WaitForChoosing);
        }

        /// <summary>
        /// フィールド選択状態から戻る
        /// </summary>
        public void OnExitWaitForChoosing()
        {
            if (_currentState != null)
            {
                // From WaitForChoosing this runs that state's empty exit hook and switches to
                // Default. From Default it does nothing, and from GameOver it also returns to
                // Default.
                _currentState.GoToNextState(_State.Default);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // 現在のイベントデータをキャッシュし、現在対象に受け渡す。
            _currentEventData = eventData;
            // Forwarded to whichever state is current; Default and GameOver ignore it.
            _currentState.OnPointerClick(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // 現在のイベントデータをキャッシュし、現在対象に受け渡す。
            _currentEventData = eventData;
            // None of the three states override OnPointerDown, OnPointerUp or OnDrag, so these
            // forwards do nothing beyond storing the event data.
            _currentState.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // 現在のイベントデータをキャッシュし、現在対象に受け渡す。
            _currentEventData = eventData;
            _currentState.OnPointerUp(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // 現在のイベントデータをキャッシュし、現在対象に受け渡す。
            _currentEventData = eventData;
            _currentState.OnDrag(eventData);
        }

        public void OnGameIsOver()
        {
            // Runs the current state's OnGameOver, which moves to GameOver and raises
            // onGameIsOver.
            if (_currentState != null)
            {
                // 現在の状態に応じて終了時の処理を行う
                _currentState.OnGameOver();
            }
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // Unity sends this when the application pauses or resumes. None of the three states
            // override it, so the call ends at the empty base method.
            _currentState.OnApplicationPause(pauseStatus);
        }
        #endregion
    }
}
