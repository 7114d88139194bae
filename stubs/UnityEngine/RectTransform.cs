// Stand-in for UnityEngine.RectTransform (Unity engine, not rebuilt): a Transform with anchors, pivot, size and
// anchored position; rect and localPosition are derived from them and the parent's rect as Unity lays them out.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        internal Vector2 m_anchoredPosition = Vector2.zero;
        [SerializeField]
        internal Vector2 m_sizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        internal Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        internal Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        internal Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return m_anchoredPosition; }
            set { m_anchoredPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set { m_anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set { m_anchorMax = value; }
        }

        private Rect ParentRect
        {
            get
            {
                RectTransform p = m_parent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        public Vector2 offsetMin
        {
            get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_sizeDelta -= offset;
                m_anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_sizeDelta += offset;
                m_anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = m_sizeDelta.x + pr.width * (m_anchorMax.x - m_anchorMin.x);
                float h = m_sizeDelta.y + pr.height * (m_anchorMax.y - m_anchorMin.y);
                return new Rect(-m_pivot.x * w, -m_pivot.y * h, w, h);
            }
        }

        // The point in the parent's space the anchored position is measured from.
        private Vector2 AnchorReference()
        {
            Rect pr = ParentRect;
            float ax = m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x;
            float ay = m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y;
            return new Vector2(pr.xMin + pr.width * ax, pr.yMin + pr.height * ay);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 r = AnchorReference();
                return new Vector3(r.x + m_anchoredPosition.x, r.y + m_anchoredPosition.y, m_localPosition.z);
            }
            set
            {
                Vector2 r = AnchorReference();
                m_anchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_localPosition.z = value.z;
            }
        }
    }
}
