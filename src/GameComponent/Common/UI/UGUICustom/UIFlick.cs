using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	/// <summary>
	/// Tells a vertical flick of its object: a drag that ends at least <see cref="_threshold"/>
	/// above where it began is positive, one that ends that far below is negative. Shorter drags
	/// tell nothing. While disabled the engine sends it nothing, but a begin handed to it (a list's
	/// vertical drag) is tracked.
	/// </summary>
	public class UIFlick : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		[SerializeField]
		private float _threshold = 40f;

		public event Action<GameObject> onBeginDrag;
		public event Action<GameObject> onPositiveFlicked;
		public event Action<GameObject> onNegativeFlicked;
		/// <summary>Every tracked drag tells its end, flick or not (the arena pick card waits for it).</summary>
		public event Action<GameObject> onEndDrag;

		private bool _isTracking;
		private Vector2 _beginPosition;

		public void OnBeginDrag(PointerEventData eventData)
		{
			_isTracking = true;
			_beginPosition = eventData.pressPosition;
			if (onBeginDrag != null) { onBeginDrag(gameObject); }
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!_isTracking)
			{
				return;
			}
			_isTracking = false;
			if (onEndDrag != null) { onEndDrag(gameObject); }
			float distance = eventData.position.y - _beginPosition.y;
			if (distance >= _threshold)
			{
				if (onPositiveFlicked != null) { onPositiveFlicked(gameObject); }
			}
			else if (distance <= -_threshold)
			{
				if (onNegativeFlicked != null) { onNegativeFlicked(gameObject); }
			}
		}
	}
}
