// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine, not rebuilt): a part attached to a
// GameObject; Behaviour's enabled flag sends OnEnable/OnDisable through the EngineLoop host.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.m_transform; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        /// <summary>
        /// Unity reports a tag that is not defined in the project's tag list; this stub only
        /// compares the strings.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_gameObject.tag == tag;
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        /// <summary>
        /// Unity's GetComponentInParent and GetComponentsInParent have no counterpart here.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        internal override void DestroyNow()
        {
            EngineLoop.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value || m_destroyed)
                {
                    return;
                }
                m_enabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy && !m_destroyed; }
        }
    }
}
