/*
 * Turns pointer events on the broadcast menu button into a three-state machine: Default, Gaze and
 * Drag. A click in Default enters Gaze, whose entry raises the button's click and so opens the
 * menu window. A drag from Default or Gaze enters Drag, which moves the button and saves its
 * position on pointer up. A window close or a turn end sends any state back to Default.
 */
namespace Mana.GameComponent.Common.UI.Broadcast
{
	using Mana.GameComponent.Battle.UI;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;

	[RequireComponent(typeof(BroadcastMenuButton))]
	public class BroadcastMenuTouchHandler : MonoBehaviour, IPointerUpHandler, IEventSystemHandler, IPointerDownHandler, IPointerClickHandler, IDragHandler
	{
		[SerializeField]
		private BroadcastMenuButton _broadcastMenuButton;


		/// <summary>
		/// Set by any drag and cleared on the next pointer down, so a click that ends a drag is
		/// ignored.
		/// </summary>
		private bool _dragged;

		/// <summary>
		/// Guards _OnSelected so that the button's click fires once per selection; Default and Drag
		/// clear it on entry.
		/// </summary>
		private bool _isSelected;

		private TouchHandlerStateMachine<_State> _stateMachine;

		private class BroadcastMenuState : TouchHandlerStateBase
		{
			protected BroadcastMenuTouchHandler _broadcastMenuTouchHandler;

			public BroadcastMenuState(BroadcastMenuTouchHandler broadcastMenuTouchHandler)
			{
				_broadcastMenuTouchHandler = broadcastMenuTouchHandler;
			}

			protected BroadcastMenuButton _BroadcastMenuButton
			{
				get
				{
					return _broadcastMenuTouchHandler._broadcastMenuButton;
				}
			}

			protected TouchHandlerStateMachine<_State> _StateMachine
			{
				get
				{
					return _broadcastMenuTouchHandler._stateMachine;
				}
			}

			public override void OnTurnEnd()
			{
				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnCardDetailClosed()
			{
				_StateMachine.GoToNextState(_State.Default);
			}

			/// <summary>
			/// Plays the click sound and raises onPointerClick, which BroadcastManager uses to show
			/// the menu window.
			/// </summary>
			protected void _OnSelected()
			{
				if (!_broadcastMenuTouchHandler._isSelected)
				{
					_BroadcastMenuButton.OnPointerClick();
					_broadcastMenuTouchHandler._isSelected = true;
				}
			}

			protected void _OnDeselected()
			{
				_broadcastMenuTouchHandler._isSelected = false;
			}
		}

		private class Default : BroadcastMenuState
		{
			public Default(BroadcastMenuTouchHandler broadcastMenuTouchHandler) : base(broadcastMenuTouchHandler)
			{
			}

			public override void OnDrag(PointerEventData eventData)
			{
				// Default itself doesn't pass this event to the button; only Drag.OnDrag moves it.
				_StateMachine.GoToNextState(_State.Drag);
			}

			public override void OnPointerClick(PointerEventData eventData)
			{
				_StateMachine.GoToNextState(_State.Gaze);
			}

			public override void OnPointerDown(PointerEventData eventData)
			{
				_BroadcastMenuButton.OnPointerDown();
			}

			public override void OnEnter()
			{
				_BroadcastMenuButton.OnPointerUp();
				_OnDeselected();
			}
		}

		private class Gaze : BroadcastMenuState
		{
			public Gaze(BroadcastMenuTouchHandler broadcastMenuTouchHandler) : base(broadcastMenuTouchHandler)
			{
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

		private class Drag : BroadcastMenuState
		{
			public Drag(BroadcastMenuTouchHandler broadcastMenuTouchHandler) : base(broadcastMenuTouchHandler)
			{
			}

			public override void OnDrag(PointerEventData eventData)
			{
				_BroadcastMenuButton.OnDrag(eventData);
			}

			public override void OnPointerUp(PointerEventData eventData)
			{
				_BroadcastMenuButton.OnEndDrag(eventData);
				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnEnter()
			{
				_BroadcastMenuButton.OnBeginDrag();
				_OnDeselected();
			}
		}

		private enum _State
		{
			Default = 1,
			Gaze,
			Drag
		}

		private void Awake()
		{
			// Each state keeps a reference back to this handler so it can reach the button and the
			// machine.
			IDictionary<_State, TouchHandlerStateBase> dictionary = new Dictionary<_State, TouchHandlerStateBase>();
			dictionary[_State.Default] = new Default(this);
			dictionary[_State.Gaze] = new Gaze(this);
			dictionary[_State.Drag] = new Drag(this);
			_stateMachine = new TouchHandlerStateMachine<_State>(dictionary, _State.Default);
		}

		public void OnDrag(PointerEventData eventData)
		{
			_dragged = true;
			_stateMachine.OnDrag(eventData);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (_dragged)
			{
				return;
			}
			_stateMachine.OnPointerClick(eventData);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_dragged = false;
			_stateMachine.OnPointerDown(eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_stateMachine.OnPointerUp(eventData);
		}

		public void OnBroadcastMenuModalWindowClosed()
		{
			_stateMachine.OnCardDetailClosed();
		}
	}
}
