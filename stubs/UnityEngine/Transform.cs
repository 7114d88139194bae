// Stand-in for UnityEngine.Transform (Unity engine, not rebuilt): parent/children hierarchy with local and world
// position, rotation and scale computed for real; reparenting sends OnEnable/OnDisable when activity changes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        [SerializeField]
        internal Vector3 m_localPosition = Vector3.zero;
        [SerializeField]
        internal Quaternion m_localRotation = Quaternion.identity;
        [SerializeField]
        internal Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("SetParent: a transform can't become a child of itself or of its own child.");
                    return;
                }
            }
            bool wasActive = m_gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (m_parent != null)
            {
                EngineLoop.RemoveRef(m_parent.m_children, this);
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = m_gameObject.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                EngineLoop.DeactivateHierarchy(m_gameObject);
            }
            else if (!wasActive && nowActive)
            {
                EngineLoop.ActivateHierarchy(m_gameObject);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_children[index];
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        private List<Transform> Siblings()
        {
            return m_parent != null ? m_parent.m_children : null;
        }

        /// <summary>
        /// A root transform has no sibling list here, so the call does nothing for it, unlike
        /// Unity, which reorders it among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings();
            if (s == null)
            {
                return;
            }
            EngineLoop.RemoveRef(s, this);
            if (index < 0)
            {
                index = 0;
            }
            if (index > s.Count)
            {
                index = s.Count;
            }
            s.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToArray().GetEnumerator();
        }

        // ---- local values ----

        public virtual Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return m_parent != null ? m_parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = m_parent != null ? m_parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_parent != null ? m_parent.rotation * m_localRotation : m_localRotation; }
            set { m_localRotation = m_parent != null ? Quaternion.Inverse(m_parent.rotation) * value : value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return m_parent != null ? Vector3.Scale(m_parent.lossyScale, m_localScale) : m_localScale; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 world = localRotation * Vector3.Scale(m_localScale, p) + localPosition;
            return m_parent != null ? m_parent.TransformPoint(world) : world;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = m_parent != null ? m_parent.InverseTransformPoint(p) : p;
            local = Quaternion.Inverse(localRotation) * (local - localPosition);
            return new Vector3(Div(local.x, m_localScale.x), Div(local.y, m_localScale.y), Div(local.z, m_localScale.z));
        }
    }
}
