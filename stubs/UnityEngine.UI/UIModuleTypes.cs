// Stand-in for the UnityEngine-namespace types of Unity's UI module (Unity engine, not rebuilt): UIVertex, RectOffset and the wrap modes hold their values.
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
    }
}
