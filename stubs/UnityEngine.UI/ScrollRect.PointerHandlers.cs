// Stand-in for UnityEngine.UI.ScrollRect's pointer handlers OnInitializePotentialDrag and OnScroll (Unity UI, not rebuilt), as extensions until ScrollRect has them.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class ScrollRectPointerExtensions
    {
        /// <summary>
        /// A press that may become a drag stops the running inertia, as Unity's handler does.
        /// </summary>
        public static void OnInitializePotentialDrag(this ScrollRect scrollRect, PointerEventData eventData)
        {
            scrollRect.velocity = Vector2.zero;
        }

        /// <summary>
        /// A wheel step moves the normalized position by the scroll delta times the sensitivity, kept within 0..1.
        /// </summary>
        public static void OnScroll(this ScrollRect scrollRect, PointerEventData eventData)
        {
            Vector2 delta = eventData.scrollDelta * scrollRect.scrollSensitivity * 0.1f;
            Vector2 position = scrollRect.normalizedPosition;
            if (scrollRect.horizontal)
            {
                position.x = Mathf.Clamp01(position.x - delta.x);
            }
            if (scrollRect.vertical)
            {
                position.y = Mathf.Clamp01(position.y + delta.y);
            }
            scrollRect.normalizedPosition = position;
        }
    }
}
