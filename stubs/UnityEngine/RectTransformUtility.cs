// Stand-in for UnityEngine.RectTransformUtility (Unity engine, not rebuilt): screen points map to the world one to one (an overlay canvas), on the plane of the rect.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return rect != null;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return new Vector2(worldPoint.x, worldPoint.y);
        }

        /// <summary>True when the point falls in the rect as placed in the world (without rotation or scale).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null)
            {
                return false;
            }
            Rect r = rect.rect;
            Vector3 p = rect.position;
            return screenPoint.x >= p.x + r.xMin && screenPoint.x <= p.x + r.xMax && screenPoint.y >= p.y + r.yMin && screenPoint.y <= p.y + r.yMax;
        }
    }
}
