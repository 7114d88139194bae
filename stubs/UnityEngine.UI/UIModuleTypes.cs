// Stand-in for the UnityEngine-namespace types of Unity's UI module (Unity engine, not rebuilt): UIVertex, RectOffset and the wrap modes hold their values.
namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}
