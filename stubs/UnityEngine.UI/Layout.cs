// Stand-in for UnityEngine.UI layout, masks and mesh effects (Unity UI, not rebuilt): the components hold their settings; nothing is laid out or drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public bool ignoreLayout { get; set; }
        public float minHeight { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }

    public class RectMask2D : UIBehaviour
    {
    }

    /// <summary>Holds a mesh as a triangle list of vertices.</summary>
    public class VertexHelper
    {
        /// <summary>
        /// Only the flat triangle list is kept; Unity's VertexHelper stores indexed vertices and
        /// rebuilds this list from them in GetUIVertexStream.
        /// </summary>
        private readonly List<UIVertex> _stream = new List<UIVertex>();

        public void Clear()
        {
            _stream.Clear();
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(_stream);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            _stream.AddRange(verts);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public interface IMaterialModifier
    {
        Material GetModifiedMaterial(Material baseMaterial);
    }
}
