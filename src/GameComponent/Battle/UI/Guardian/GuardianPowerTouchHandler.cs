/*
 * Turns pointer and long-press input on a guardian power into selection and drag behaviour using a
 * small state machine over five states. Unity event callbacks are forwarded to the current state
 * object, which either calls into GuardianPower or switches the machine to another state. Every
 * state object shares the handler's fields: the per-gesture _longPressed/_dragged flags and the
 * _isSelected flag, which keeps onSelected from firing twice. OnPointerDown must reset the gesture
 * flags before the click of the same gesture arrives, because OnPointerClick is dropped when
 * either flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI.Guardian
{
    /// <summary>
    /// RequireComponent makes sure GetComponent&lt;GuardianPower&gt; in Awake finds a component on
    /// the same GameObject.
    /// </summary>
    [RequireComponent(typeof(GuardianPower))]
    public class GuardianPowerTouchHandler : MonoBehaviour,
        IPointerUpHandler, IPointerDownHandler, IPointerClickHandler,
        IDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Default is the state the machine starts in and the one every gesture or interruption
        /// falls back to.
        /// </summary>
        private enum _State
        {
            Default = 1,
            GameOver = 2,
            LongTapped = 4,
            Gaze = 5,
            Drag = 6
        }

        private GuardianPower _guardianPower;
        /// <summary>
        /// These two flags are cleared on every pointer down and set by a long press or a drag, so
        /// a click that ends one of those gestures is swallowed.
        /// </summary>
        private bool _longPressed;
        private bool _dragged;
        /// <summary>
        /// True between _OnSelected and _OnDeselected, so a second selecting state in a row does
        /// not raise onSelected again.
        /// </summary>
        private bool _isSelected;

        private TouchHandlerStateMachine<_State> _stateMachine;

        public event Action<GuardianPower> onSelected;
        public event Action onDeselected;

        void Awake()
        {
            // Each state gets a back-reference to this handler and reads the guardian power and
            // machine through it on demand, so fetching _guardianPower after the machine is built
            // is fine.
            IDictionary<_State, TouchHandlerStateBase> stateDictionary = new Dictionary<_State, TouchHandlerStateBase>();
            stateDictionary[_State.Default] = new Default(this);
            stateDictionary[_State.GameOver] = new GameOver(this);
            stateDictionary[_State.LongTapped] = new LongTapped(this);
            stateDictionary[_State.Gaze] = new Gaze(this);
            stateDictionary[_State.Drag] = new Drag(this);

            _stateMachine = new TouchHandlerStateMachine<_State>(stateDictionary, _State.Default);

            _guardianPower = GetComponent<GuardianPower>();
        }

        public void OnLongPress(Common.Event.LongPress longPress)
        {
            // Only the long press checks enabled; the pointer callbacks below still reach the
            // machine while the component is disabled.
            if (!enabled)
            {
                return;
            }

            // The flag is set before the state reacts, so the click that follows the release is
            // ignored by OnPointerClick.
            _longPressed = true;
            _stateMachine.OnLongPress(longPress);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _dragged = true;

            _stateMachine.OnDrag(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Without these checks, releasing a long press or finishing a drag would also be a
            // click and would move Default into Gaze.
            if (_longPressed)
            {
                return;
            }
            if (_dragged)
            {
                return;
            }

            _stateMachine.OnPointerClick(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Both flags are reset here because each new press begins a new gesture.
            _longPressed = false;
            _dragged = false;

            _stateMachine.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _stateMachine.OnPointerUp(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _stateMachine.OnPointerEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _stateMachine.OnPointerExit(eventData);
        }

        public void OnTurnEnd()
        {
            _stateMachine.OnTurnEnd();
        }

        public void OnGameIsOver()
        {
            _stateMachine.OnGameOver();
        }

        public void OnCardDetailClosed()
        {
            _stateMachine.OnCardDetailClosed();
        }

        /// <summary>
        /// Base for all five states: turn end and a closed card detail go back to Default, game
        /// over goes to GameOver, and the select/deselect helpers change the shared _isSelected
        /// flag.
        /// </summary>
        private class GuardianPowerState : TouchHandlerStateBase
        {
            protected GuardianPowerTouchHandler _guardianPowerTouchHandler;

            public GuardianPowerState(GuardianPowerTouchHandler guardianPowerTouchHandler)
            {
                _guardianPowerTouchHandler = guardianPowerTouchHandler;
            }

            protected GuardianPower _GuardianPower { get { return _guardianPowerTouchHandler._guardianPower; } }
            protected TouchHandlerStateMachine<_State> _StateMachine { get { return _guardianPowerTouchHandler._stateMachine; } }

            public override void OnTurnEnd()
            {
                _StateMachine.GoToNextState(_State.Default);
            }

            public override void OnGameOver()
            {
                _StateMachine.GoToNextState(_State.GameOver);
            }

            public override void OnCardDetailClosed()
            {
                _StateMachine.GoToNextState(_State.Default);
            }

            protected void _OnSelected()
            {
                // The guard makes selection idempotent: going LongTapped to Drag to Default to
                // LongTapped raises onSelected once for each LongTapped entry, never twice for one
                // selection.
                if (!_guardianPowerTouchHandler._isSelected)
                {
                    _GuardianPower.OnPointerDown();
                    _guardianPowerTouchHandler.onSelected(_GuardianPower);
                    _guardianPowerTouchHandler._isSelected = true;
                }
            }

            protected void _OnDeselected()
            {
                // Deselection has no guard, so onDeselected is raised each time Default, Drag or
                // GameOver is entered, even when nothing was selected.
                _guardianPowerTouchHandler.onDeselected();
                _guardianPowerTouchHandler._isSelected = false;
            }
        }

        /// <summary>
        /// Idle state: a click opens Gaze, a long press opens LongTapped and a drag opens Drag;
        /// entering it releases the pressed look started by _OnSelected and clears the selection.
        /// </summary>
        private class Default : GuardianPowerState
        {
            public Default(GuardianPowerTouchHandler guardianPowerTouchHandler) : base(guardianPowerTouchHandler) { }

            public override void OnLongPress(Common.Event.LongPress longPress)
            {
                _StateMachine.GoToNextState(_State.LongTapped);
            }

            public override void OnDrag(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Drag);
            }

            public override void OnPointerClick(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Gaze);
            }

            public override void OnEnter()
            {
                _GuardianPower.OnPointerUp();
                _OnDeselected();
            }
        }

        /// <summary>
        /// Terminal state: it defines no input transitions of its own, so only turn end or card
        /// detail closed from the base class can leave it.
        /// </summary>
        private class GameOver : GuardianPowerState
        {
            public GameOver(GuardianPowerTouchHandler guardianPowerTouchHandler) : base(guardianPowerTouchHandler) { }

            public override void OnEnter()
            {
                _GuardianPower.OnGameIsOver();
                _OnDeselected();
            }
        }

        /// <summary>
        /// Selected for as long as the finger stays down: releasing goes back to Default and
        /// deselects, while dragging hands over to Drag.
        /// </summary>
        private class LongTapped : GuardianPowerState
        {
            public LongTapped(GuardianPowerTouchHandler guardianPowerTouchHandler) : base(guardianPowerTouchHandler) { }

            public override void OnDrag(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Drag);
            }

            public override void OnPointerUp(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Default);
            }

            public override void OnEnter()
            {
                _OnSelected();
            }
        }

        /// <summary>
        /// Selection that stays after a click: a second click goes back to Default, so click, click
        /// selects and then deselects.
        /// </summary>
        private class Gaze : GuardianPowerState
        {
            public Gaze(GuardianPowerTouchHandler guardianPowerTouchHandler) : base(guardianPowerTouchHandler) { }

            public override void OnLongPress(Common.Event.LongPress longPress)
            {
                _StateMachine.GoToNextState(_State.LongTapped);
            }

            public override void OnDrag(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Drag);
            }

            public override void OnPointerClick(PointerEventData eventData)
            {
                _StateMachine.GoToNextState(_State.Default);
            }

            public override void OnEnter()
            {
                _OnSelected();
            }
        }

        /// <summary>
        /// Forwards each drag to the guardian power, and entering it clears any selection from Gaze
        /// or LongTapped.
        /// </summary>
        private class Drag : GuardianPowerState
        {
            public Drag(GuardianPowerTouchHandler guardianPowerTouchHandler) : base(guardianPowerTouchHandler) { }

            public override void OnDrag(PointerEventData eventData)
            {
                _GuardianPower.OnDrag(eventData);
            }

            public override void OnPointerUp(PointerEventData eventData)
            {
                // The drag is ended before the transition, so GuardianPower gets OnEndDrag before
                // Default's OnEnter calls OnPointerUp.
                _GuardianPower.OnEndDrag(eventData);
                _StateMachine.GoToNextState(_State.Default);
            }

            public override void OnEnter()
            {
                _GuardianPower.OnBeginDrag();
                _OnDeselected();
            }
        }
    }
}
