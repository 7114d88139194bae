/*
 * Draggable on-screen button that opens the broadcast menu and remembers where the player left it.
 * CheckHasDefaultPos captures the laid-out position and the canvas transform that the other
 * position methods rely on, so it must succeed first. Drag events from BroadcastMenuTouchHandler
 * clamp the button inside the screen, and release stores its world position in preferences, which
 * the Reflect and Reset methods restore or overwrite.
 */
namespace Mana.GameComponent.Common.UI.Broadcast
{
	using Mana.GameComponent.Common.Sound;
	using Mana.Library.Animation;
	using PreferenceAccessor;
	using System;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class BroadcastMenuButton : GameBehaviour
	{
		[SerializeField]
		private AnimatorHandler _animatorHandler;

		[SerializeField]
		private BroadcastMenuTouchHandler _touchHandler;

		[SerializeField]
		private CanvasScaler _canvasScaler;

		[SerializeField]
		private Image _normalImage;

		[SerializeField]
		private Sprite _startNormalSprite;

		[SerializeField]
		private Sprite _stopNormalSprite;

		private bool _isDragging;

		private RectTransform _canvasRectTransform;

		/// <summary>
		/// Captured once by CheckHasDefaultPos as a screen position and its world equivalent;
		/// ResetPreferencePosition restores the first and stores the second.
		/// </summary>
		private Vector3 _defaultMenuButtonScreenPos;
		private Vector3 _defaultMenuButtonWorldPos;

		public event Action onPointerClick = () => { };

		public BroadcastMenuTouchHandler TouchHandler
		{
			get
			{
				return _touchHandler;
			}
		}

		public bool CheckHasDefaultPos()
		{
			// A zero position means layout hasn't placed the button yet, and the caller retries on
			// a later frame.
			if (CachedRectTransform.position == Vector3.zero)
			{
				return false;
			}

			_canvasRectTransform = _canvasScaler.transform as RectTransform;
			_defaultMenuButtonScreenPos = CachedRectTransform.position;
			var defaultMenuButtonScreenPos2 = _defaultMenuButtonScreenPos;
			// Projects the screen point onto the canvas plane as seen by the main camera; if that
			// fails, it falls back to a plain camera conversion.
			var result = RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvasRectTransform, defaultMenuButtonScreenPos2, Camera.main, out _defaultMenuButtonWorldPos);
			if (!result)
			{
				_defaultMenuButtonWorldPos = Camera.main.ScreenToWorldPoint(_defaultMenuButtonScreenPos);
			}
			return true;
		}

		public void OnPointerClick()
		{
			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Bundle, "cmn_button_1");
			onPointerClick();
		}

		private enum AnimationTrigger
		{
			Normal,
			Pressed
		}

		public void OnPointerDown()
		{
			// The enum names double as the animator state names.
			_animatorHandler.Play(AnimationTrigger.Pressed.ToString(), false);
		}

		public void OnPointerUp()
		{
			_animatorHandler.Play(AnimationTrigger.Normal.ToString(), false);
		}

		public void OnBeginDrag()
		{
			_isDragging = true;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!_isDragging)
			{
				return;
			}

			float referenceWidth = _canvasScaler.referenceResolution.x;
			float referenceHeight = _canvasScaler.referenceResolution.y;
			float referenceAspect = referenceWidth / referenceHeight;
			float screenAspect = (float)Screen.width / (float)Screen.height;
			float aspectRatio = referenceAspect / screenAspect;
			float scaledWidth = Screen.width;
			float scaledHeight = Screen.height;
			// Derives a per-axis scale from the reference resolution by multiplying one screen
			// dimension by aspectRatio. For example, with a 1920x1080 reference on a 3840x2160
			// screen the aspects match, aspectRatio is 1, and scaleX = scaleY = 2.
			if (referenceAspect < screenAspect)
			{
				scaledWidth *= aspectRatio;
			}
			else
			{
				scaledHeight *= aspectRatio;
			}
			float scaleX = scaledWidth / referenceWidth;
			float scaleY = scaledHeight / referenceHeight;
			var menuButtonRectTransform = eventData.pointerDrag.transform as RectTransform;
			float halfWidth = scaleX * menuButtonRectTransform.rect.width * 0.5f;
			float halfHeight = scaleY * menuButtonRectTransform.rect.height * 0.5f;
			// Clamps the pointer so that the button's centre stays at least half its scaled size
			// from each screen edge. For a 100x100 rect at scale 2, the halves are 100 and x stays
			// within [100, 3740].
			var position = eventData.position;
			if (position.x >= (float)Screen.width - halfWidth)
			{
				position.x = (float)Screen.width - halfWidth;
			}
			else if (position.x <= halfWidth)
			{
				position.x = halfWidth;
			}
			if (position.y >= (float)Screen.height - halfHeight)
			{
				position.y = (float)Screen.height - halfHeight;
			}
			else if (position.y <= halfHeight)
			{
				position.y = halfHeight;
			}
			var screenPos = (Vector3)position;
			screenPos.z = CachedRectTransform.position.z;
			if (CachedRectTransform.position == screenPos)
			{
				return;
			}
			CachedRectTransform.position = screenPos;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!_isDragging)
			{
				return;
			}

			_isDragging = false;
			IPreferenceAccessor preferenceAccessor = PreferenceAccessor.Instance;
			Vector3 worldPos;
			// The store keeps world coordinates rather than screen pixels, converted the same way
			// as in CheckHasDefaultPos.
			if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvasRectTransform, CachedRectTransform.position, Camera.main, out worldPos))
			{
				worldPos = Camera.main.ScreenToWorldPoint(CachedRectTransform.position);
			}
			preferenceAccessor.SetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosX.ToString(), worldPos.x);
			preferenceAccessor.SetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosY.ToString(), worldPos.y);
			preferenceAccessor.Save();
		}

		public void ReflectPreferencePosition()
		{
			IPreferenceAccessor preferenceAccessor = PreferenceAccessor.Instance;
			Vector3 canvasWorldPos;
			if (!RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvasRectTransform, CachedRectTransform.position, Camera.main, out canvasWorldPos))
			{
				canvasWorldPos = Camera.main.ScreenToWorldPoint(CachedRectTransform.position);
			}
			// The current position is the fallback, so with nothing saved the button stays where
			// it is.
			float posX = preferenceAccessor.GetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosX.ToString(), canvasWorldPos.x);
			float posY = preferenceAccessor.GetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosY.ToString(), canvasWorldPos.y);
			var worldPos = new Vector3(posX, posY, 0f);
			// Converts the saved world point back to screen pixels; z comes from the current
			// position, not from stored values.
			var screenPos = (Vector3)RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos);
			screenPos.z = CachedRectTransform.position.z;
			CachedRectTransform.position = screenPos;
		}

		public void ResetPreferencePosition()
		{
			IPreferenceAccessor preferenceAccessor = PreferenceAccessor.Instance;
			// Overwrites the saved position with the default, so a later ReflectPreferencePosition
			// puts the button back at its original spot.
			preferenceAccessor.SetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosX.ToString(), _defaultMenuButtonWorldPos.x);
			preferenceAccessor.SetFloat(PlayerPreferenceKey.BroadcastMenuButtonPosY.ToString(), _defaultMenuButtonWorldPos.y);
			preferenceAccessor.Save();
			CachedRectTransform.position = _defaultMenuButtonScreenPos;
		}

		public void OnStartBroadcastingSuccess()
		{
			// The stop sprite shows while broadcasting; failure and stop both return to the start
			// sprite.
			_normalImage.sprite = _stopNormalSprite;
		}

		public void OnStartBroadcastingFailure()
		{
			_normalImage.sprite = _startNormalSprite;
		}

		public void OnStopBroadcasting()
		{
			_normalImage.sprite = _startNormalSprite;
		}
	}
}
