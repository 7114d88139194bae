/*
 * Base for animated buttons: it listens to a UIGameButton on the same object and plays
 * AnimatorHandler states to match. Start registers the normal and pressed callbacks plus the
 * pointer hooks, and those callbacks play their state only while the button is interactable.
 * SetButtonEnabled and the Goto methods play states directly, and subclasses can replace the state
 * names or fill the empty pointer hooks.
 */
namespace Mana.GameComponent.Common.UI
{
	using Mana.GameComponent.Common.UI.UGUICustom;
	using Mana.Library.Animation;
	using System;
	using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

	[RequireComponent(typeof(UIGameButton))]
	[RequireComponent(typeof(AnimatorHandler))]
	public class PatternButton : GameBehaviour
	{
		/// <summary>
		/// Fetched lazily by the properties below; RequireComponent ensures that both components
		/// exist on this object.
		/// </summary>
		private AnimatorHandler _buttonAnimatorHandler;
		private UIGameButton _uiGameButton;

		[SerializeField]
		private string _normalState = "Normal";

		[SerializeField]
		private string _pointerDownState = "Pressed";

		[SerializeField]
		private string _disableState = "Disabled";

		protected AnimatorHandler _ButtonAnimatorHandler
		{
			get
			{
				if (_buttonAnimatorHandler == null)
				{
					_buttonAnimatorHandler = base.GetComponent<AnimatorHandler>();
				}
				return _buttonAnimatorHandler;
			}
		}

		protected UIGameButton _UiGameButton
		{
			get
			{
				if (_uiGameButton == null)
				{
					_uiGameButton = base.GetComponent<UIGameButton>();
				}
				return _uiGameButton;
			}
		}

		public bool IsInteractable
		{
			get
			{
				return _UiGameButton.interactable;
			}
		}

		private void OnEnable()
		{
			_OnEnable();
		}

		protected virtual void _OnEnable()
		{
			_ButtonAnimatorHandler.MoveToLastFrameOfPrevAnimation();
		}

		/// <summary>
		/// Subclasses that override Start must call the base, or the button gets no state callbacks
		/// and no pointer hooks.
		/// </summary>
		public virtual void Start()
		{
			_UiGameButton.SetChangeToNormalCallback(new Action(OnChangeToNormal));
			_UiGameButton.SetChangeToPressedCallback(new Action(OnChangeToPressed));
			_UiGameButton.onPointerDownHandler += OnButtonPointerDown;
			_UiGameButton.onPointerUpHandler += OnButtonPointerUp;
			_UiGameButton.onPointerClickHandler += OnButtonPointerClick;
			_UiGameButton.onPointerEnterHandler += OnButtonPointerEnter;
		}

        protected virtual void OnButtonPointerDown()
        {
        }

        protected virtual void OnButtonPointerUp()
        {
        }

        protected virtual void OnButtonPointerClick()
        {
        }

        protected virtual void OnButtonPointerEnter()
        {
        }

        protected virtual void OnChangeToNormal()
		{
			// The interactable check keeps a disabled button in its disabled animation when the
			// button reports a state change.
			if (_UiGameButton.interactable)
			{
				PlayButtonAnimation(_GetNormalStateAnimation(), null, null);
			}
		}

		protected virtual void OnChangeToPressed()
		{
			if (_UiGameButton.interactable)
			{
				PlayButtonAnimation(_GetPressedStateAnimation(), null, null);
			}
		}

		public virtual void SetButtonEnabled(bool isEnabled, bool withAnimation = true)
		{
			// interactable is set before any animation plays. With withAnimation false, the visual
			// state is left as it was.
			_UiGameButton.interactable = isEnabled;
			if (withAnimation)
			{
				var animationName = isEnabled ? _GetNormalStateAnimation() : _GetDisabledStateAnimation();
				PlayButtonAnimation(animationName, null, null);
			}
		}

		public void PlayButtonAnimation(string animationName, Action<string> updateCallback = null, Action endCallback = null, bool forcePlayMode = false)
		{
			// Does nothing for a null or empty name or a missing AnimatorHandler. updateCallback
			// is wrapped so that it receives the animation name.
			if (!string.IsNullOrEmpty(animationName) && _ButtonAnimatorHandler != null)
			{
				_ButtonAnimatorHandler.Play(animationName, updateCallback == null ? (System.Action)null : () => updateCallback(animationName), endCallback, forcePlayMode);
			}
		}

		public void GotoNormalState()
		{
			PlayButtonAnimation(_GetNormalStateAnimation(), null, null);
		}

		public void GotoPointerDownState()
		{
			PlayButtonAnimation(_GetPressedStateAnimation(), null, null);
		}

		public void GotoDisableState()
		{
			PlayButtonAnimation(_GetDisabledStateAnimation(), null, null);
		}

		/// <summary>
		/// Virtual so that subclasses can return state names other than the serialized ones.
		/// </summary>
		protected virtual string _GetNormalStateAnimation()
		{
			return _normalState;
		}

		protected virtual string _GetPressedStateAnimation()
		{
			return _pointerDownState;
		}

		protected virtual string _GetDisabledStateAnimation()
		{
			return _disableState;
		}
	}
}
