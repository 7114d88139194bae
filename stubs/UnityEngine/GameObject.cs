// Stand-in for UnityEngine.GameObject (Unity engine, not rebuilt): a named node holding components in a Transform
// hierarchy; activation sends Awake/OnEnable/OnDisable through the EngineLoop host.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject keeps its components in a list that starts with its Transform or
    /// RectTransform, and every lookup skips components marked destroyed. A non-asset object
    /// registers with EngineLoop when it is built. SetActive compares activeInHierarchy before and
    /// after the change and asks EngineLoop to activate or deactivate the hierarchy only when that
    /// value flips. An asset counts as inactive, and so does anything parented under it.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroyOnLoad;
        internal Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal bool m_isAsset;

        internal GameObject(string name, bool rectTransform) : this(name, rectTransform, false)
        {
        }

        private GameObject(string name, bool rectTransform, bool asset)
        {
            this.name = name;
            m_transform = rectTransform ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            m_isAsset = asset;
            if (!asset)
            {
                EngineLoop.Register(this);
            }
        }

        // A prefab-like object outside the scene: it gets no messages until a copy is instantiated.
        internal static GameObject CreateAsset(string name)
        {
            return new GameObject(name, false, true);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset)
                {
                    return false;
                }
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Unity throws MissingReferenceException when SetActive is called on a destroyed
            // object, but this stub just returns without doing anything.
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool nowActive = activeInHierarchy;
            if (!wasActive && nowActive)
            {
                EngineLoop.ActivateHierarchy(this);
            }
            else if (wasActive && !nowActive)
            {
                EngineLoop.DeactivateHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type componentType)
        {
            return EngineLoop.AddComponent(this, componentType, true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(System.Type type)
        {
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components)
            {
                if (!c.m_destroyed && c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(System.Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(this, typeof(T), includeInactive, list, false);
            results.Clear();
            foreach (Component c in list)
            {
                results.Add((T)(object)c);
            }
        }

        private static bool CollectInChildren(GameObject go, System.Type type, bool includeInactive, List<Component> list, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.m_components)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (CollectInChildren(child.m_gameObject, type, includeInactive, list, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public Component[] GetComponentsInParent(System.Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                GameObject go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if (!c.m_destroyed && type.IsInstanceOfType(c))
                    {
                        list.Add(c);
                    }
                }
            }
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Unity sends no messages to inactive objects, but this stub never checks
            // activeInHierarchy, so the MonoBehaviours of an inactive object still receive the
            // call.
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_destroyed && Messages.SendWithValue(mb, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Transform t in m_transform.m_children.ToArray())
            {
                t.m_gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
            SendMessage(methodName, value, options);
        }

        public static GameObject Find(string name)
        {
            bool isPath = name.IndexOf('/') >= 0;
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (!isPath)
                {
                    if (go.name == name)
                    {
                        return go;
                    }
                }
                else if (go.m_transform.m_parent == null)
                {
                    string path = name.StartsWith("/") ? name.Substring(1) : name;
                    int slash = path.IndexOf('/');
                    if (slash > 0 && go.name == path.Substring(0, slash))
                    {
                        Transform found = go.m_transform.Find(path.Substring(slash + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
            }
            return null;
        }

        internal override void DestroyNow()
        {
            EngineLoop.DestroyGameObject(this);
        }
    }
}
