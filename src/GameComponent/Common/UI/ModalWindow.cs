/*
 * Base for modal windows. Show activates the object and plays the In animation, the background
 * Open animation and the open sound; once In finishes it raises onOpened, registers Hide on the
 * back key and clears the touch guard. Hide removes the back key and plays the hide animation,
 * then _CloseWindow plays the close animation. _CloseImmediately then deactivates the object,
 * clears the touch guard and raises onClosed. Subclasses change this flow by overriding the
 * animation name getters, _CloseWindow, _OnAfterClosed and the back key and touch guard hooks.
 */
using System;
using UnityEngine;
using Mana.Framework;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library.Animation;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Common.UI
{
	public class ModalWindow : GameBehaviour
	{
		[SerializeField] protected AnimatorHandler _windowAnimatorHandler;


		[SerializeField]
		[Tooltip("Modalウインドウの背景部分のアニメータ。nullは許容する")]
		protected AnimatorHandler _windowBackAnimatorHandler;

		[SerializeField] protected GameAudioManager.BankType _openCloseBankType;
		[SerializeField] protected string _openSeName = "cmn_open-window_1";
		[SerializeField] protected string _closeSeName = "cmn_close-window_1";

		/// <summary>
		/// Sequence number returned when registering with BackKeyManager, used to remove that
		/// registration on hide.
		/// </summary>
		protected uint _backKeySeq;

		#region Event

		public event System.Action onOpened = () => {};
		public event System.Action onClosed = () => {};
		public event System.Action onBgOpened = () => {};
		public event System.Action onBgClosed = () => {};

		#endregion

		#region property

		/// <summary>
		/// Set true at the start of Show and false at the start of Hide, before any animation
		/// finishes.
		/// </summary>
		public bool IsOpen { get; protected set; }

		#endregion

		public enum WindowTrigger { In, Out, Close, Open }
		public enum WindowBackTrigger { Close, Open }

		public ModalWindow()
		{

		}

		public virtual void Initialize()
		{

		}

        public virtual void Show()
        {
            Show( true );
		}

		/// <summary>
		/// Without a window animator, onOpened is never raised, and the back key and touch guard
		/// steps run at once.
		/// </summary>
		public virtual void Show( bool pushBackKey )
		{
            CachedGameObject.SetActive(true);
			IsOpen = true;

            if( _windowAnimatorHandler != null )
			{
                _windowAnimatorHandler.Play(WindowTrigger.In.ToString(),
					()=>
					{
						onOpened();
						_EndShowProcess( pushBackKey );
					});
			}
            else
            {
                _EndShowProcess(pushBackKey);
            }

			if (_windowBackAnimatorHandler != null)
			{
				_windowBackAnimatorHandler.Play(WindowBackTrigger.Open.ToString(), onBgOpened);
			}

			if (!string.IsNullOrEmpty(_openSeName))
			{
				PlayOpenSE();
			}
		}

		void _EndShowProcess( bool pushBackKey )
		{
			// Passing false leaves the back key unregistered, so the back key does not close this
			// window.
			if( pushBackKey )
			{
				SetBackKeyAfterOpen();
			}

            SetTouchGuardClearAfterOpen();
		}

		public virtual void Hide()
		{
			RemoveBackKeyBeforeHide();
			IsOpen = false;
			string animationName = _GetHideAnimationName();

			// An empty hide animation name or no animator goes straight to _CloseWindow. In that
			// path the background close animation is not played either.
			if (string.IsNullOrEmpty(animationName) || _windowAnimatorHandler == null)
			{
				_CloseWindow();
			}
			else
			{
				_windowAnimatorHandler.Play(animationName, ()=>
				{
					_CloseWindow();
				});

				if( _windowBackAnimatorHandler != null )
				{
					_windowBackAnimatorHandler.Play(WindowBackTrigger.Close.ToString(), onBgClosed);
				}
			}

			if (!string.IsNullOrEmpty(_closeSeName))
			{
				PlayCloseSE();
			}
		}

		/// <summary>
		/// Spawns the modal inactive and zeroes its sizeDelta through a cast to RectTransform, so
		/// the prefab root is expected to be a RectTransform.
		/// </summary>
		public static T CreateModal<T>(GameObject prefab, Transform baseTransform) where T : GameBehaviour
		{
			var modal = CommonUITools.SpawnPrefab<T>(prefab, baseTransform);

			modal.CachedGameObject.SetActive(false);
			
			(modal.CachedTransform as RectTransform).sizeDelta = Vector2.zero;
			return modal;
		}

		public void PlayOpenSE()
		{
			GameAudioManager.Instance.PlaySE( _openCloseBankType, _openSeName );
		}

		public void PlayCloseSE()
		{
			GameAudioManager.Instance.PlaySE( _openCloseBankType, _closeSeName );
		}

		protected virtual string _GetHideAnimationName()
		{
			return WindowTrigger.Out.ToString();
		}

		protected virtual string _GetCloseAnimationName()
		{
			return WindowTrigger.Close.ToString();
		}

		protected virtual void _CloseWindow()
		{
			string animationName = _GetCloseAnimationName();

			if (string.IsNullOrEmpty(animationName) || _windowAnimatorHandler == null)
			{
				_CloseImmediately();
			}
			else
			{
				_windowAnimatorHandler.Play(animationName, ()=>
				{
					_CloseImmediately();
				});
			}
		}

		/// <summary>
		/// Runs in this order: deactivate, clear the touch guard, call the subclass hook, then
		/// raise onClosed. As a result, onClosed handlers see the window already inactive.
		/// </summary>
		protected virtual void _CloseImmediately()
		{
			CachedGameObject.SetActive(false);
            SetTouchGuardClearAfterClose();
			_OnAfterClosed();
			onClosed();
		}

		protected virtual void _OnAfterClosed()
        {

        }
		#region BackKey

		protected virtual void SetBackKeyAfterOpen()
		{
			// Pressing the back key then calls Hide.
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(Hide);
		}

		protected virtual void RemoveBackKeyBeforeHide()
		{
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
		}

		#endregion

		#region TouchGuard

		protected virtual void SetTouchGuardClearAfterOpen()
		{
			GameSingleton<TouchGuardManager>.Instance.Clear();
		}

        protected virtual void SetTouchGuardClearAfterClose()
        {
            GameSingleton<TouchGuardManager>.Instance.Clear();
        }

        #endregion
    }
}
