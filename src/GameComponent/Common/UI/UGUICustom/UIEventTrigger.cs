using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	/// <summary>
	/// Passes the drag and scroll events of its object on as C# events. A drag is classed as
	/// horizontal or vertical once, at its start, by the larger component of its first movement;
	/// every later move of that drag goes to the same event.
	/// </summary>
	public class UIEventTrigger : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public event Action<PointerEventData> onInitializePotentialDrag;
		public event Action<PointerEventData> onScroll;
		public event Action<PointerEventData> onBeginDrag;
		public event Action<PointerEventData> onBeginHorizontalDrag;
		public event Action<PointerEventData> onBeginVerticalDrag;
		public event Action<PointerEventData> onDrag;
		public event Action<PointerEventData> onHorizontalDrag;
		public event Action<PointerEventData> onVerticalDrag;
		public event Action<PointerEventData> onEndDrag;

		private bool _isDragging;
		private bool _isHorizontalDrag;

		public bool IsHorizontalDrag
		{
			get { return _isDragging && _isHorizontalDrag; }
		}

		public void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (onInitializePotentialDrag != null) { onInitializePotentialDrag(eventData); }
		}

		public void OnScroll(PointerEventData eventData)
		{
			if (onScroll != null) { onScroll(eventData); }
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_isDragging = true;
			_isHorizontalDrag = Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
			if (onBeginDrag != null) { onBeginDrag(eventData); }
			if (_isHorizontalDrag)
			{
				if (onBeginHorizontalDrag != null) { onBeginHorizontalDrag(eventData); }
			}
			else
			{
				if (onBeginVerticalDrag != null) { onBeginVerticalDrag(eventData); }
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (onDrag != null) { onDrag(eventData); }
			if (_isHorizontalDrag)
			{
				if (onHorizontalDrag != null) { onHorizontalDrag(eventData); }
			}
			else
			{
				if (onVerticalDrag != null) { onVerticalDrag(eventData); }
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_isDragging = false;
			if (onEndDrag != null) { onEndDrag(eventData); }
		}
	}
}
