// Stand-in for UnityEngine.RectTransformUtility (Unity UI, not rebuilt): screen points map 1:1 onto world x/y, as on a screen-space overlay canvas.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Projects the screen point onto the rectangle's plane (its world z).</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect != null ? rect.position.z : 0f);
            return rect != null;
        }

        /// <summary>Whether the screen point falls inside the rectangle's world corners.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null)
            {
                return false;
            }
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float minX = Mathf.Min(corners[0].x, corners[2].x);
            float maxX = Mathf.Max(corners[0].x, corners[2].x);
            float minY = Mathf.Min(corners[0].y, corners[2].y);
            float maxY = Mathf.Max(corners[0].y, corners[2].y);
            return minX <= screenPoint.x && screenPoint.x <= maxX && minY <= screenPoint.y && screenPoint.y <= maxY;
        }
    }
}
