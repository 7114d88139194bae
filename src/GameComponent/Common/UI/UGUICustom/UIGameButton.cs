/*
 * Extends the standard UI button so other code can hook pointer events and visual state changes.
 * Enter, exit and up events always raise their event before the base handling. Down and click
 * first go through _ShouldIgnoreEvent, which drops the event when the button is not interactable
 * or the shared TouchGuardManager is guarded. A click that passes turns the guard on before its
 * handler runs, so later down and click events on any button using that guard are dropped until
 * something clears it. DoStateTransition passes the pressed state and the other non-disabled
 * states to the two callbacks set through the setters.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	public class UIGameButton : Button
	{
		public event System.Action onPointerDownHandler;
		public event System.Action onPointerUpHandler;
		public event System.Action onPointerClickHandler;
		public event System.Action onPointerEnterHandler;
		public event System.Action onPointerExitHandler;

		/// <summary>
		/// Empty delegates let DoStateTransition call these without a null check; the setters store
		/// whatever they are given.
		/// </summary>
		private System.Action _changeToNormalCallback = () => {};
		private System.Action _changeToPressedCallback = () => {};

		public override void OnPointerEnter (PointerEventData eventData)
		{
			if (onPointerEnterHandler != null)
			{
				onPointerEnterHandler ();
			}

			base.OnPointerEnter (eventData);
		}

		public override void OnPointerExit (PointerEventData eventData)
		{
			if (onPointerExitHandler != null)
			{
				onPointerExitHandler ();
			}

			base.OnPointerExit (eventData);
		}

		public override void OnPointerDown (PointerEventData eventData)
		{
			if (_ShouldIgnoreEvent())
			{
				return;
			}

			if (onPointerDownHandler != null)
			{
				onPointerDownHandler ();
			}

			base.OnPointerDown (eventData);
		}

		public override void OnPointerUp (PointerEventData eventData)
		{
			if (onPointerUpHandler != null)
			{
				onPointerUpHandler ();
			}

			base.OnPointerUp (eventData);
		}

		public override void OnPointerClick (PointerEventData eventData)
		{
			if (_ShouldIgnoreEvent())
			{
				return;
			}

			// The shared guard is raised before the handler, so another click that arrives before
			// the guard is cleared is rejected by _ShouldIgnoreEvent.
			GameSingleton<TouchGuardManager>.Instance.Guard(string.Empty);

			if (onPointerClickHandler != null)
			{
				onPointerClickHandler ();
			}

			base.OnPointerClick (eventData);
		}

		public void SetChangeToNormalCallback(System.Action action)
		{
			_changeToNormalCallback = action;
		}

		public void SetChangeToPressedCallback(System.Action action)
		{
			_changeToPressedCallback = action;
		}

		protected override void DoStateTransition (Selectable.SelectionState state, bool instant)
		{
			switch (state)
			{
				case Selectable.SelectionState.Pressed:
				_changeToPressedCallback ();
				break;
				
				// Disabled calls neither callback, so the look set by the last callback stays; the
				// base transition still runs.
				case Selectable.SelectionState.Disabled:
				break;
				
				default:
				_changeToNormalCallback ();
				break;
			}
			
			base.DoStateTransition (state, instant);
		}

		private bool _ShouldIgnoreEvent()
		{
			if (this.interactable == false)
			{
				return true;
			}

			if (GameSingleton<TouchGuardManager>.Instance.IsGuarded)
			{
				return true;
			}

			return false;
		}
	}
}
