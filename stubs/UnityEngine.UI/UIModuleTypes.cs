// Stand-in for the UnityEngine-namespace types of Unity's UI module (Unity engine, not rebuilt): UIVertex, RectOffset and the wrap modes hold their values.
namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
    }

    public enum VerticalWrapMode
    {
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
