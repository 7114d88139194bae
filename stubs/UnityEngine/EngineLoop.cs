// Stand-in for the Unity player loop (Unity engine, not rebuilt): the host that keeps the game objects, sends
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy like Unity, resumes coroutines and runs frames with a
// fixed deltaTime. A start program or a test calls RunFrames/Tick; Reset clears everything between tests.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private struct PendingDestroy
        {
            public Object target;
            public float dueTime;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public float dueTime;
            public float repeatRate;
        }

        private static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<System.Exception> s_exceptions = new List<System.Exception>();
        private static readonly List<System.Action> s_endOfFrameActions = new List<System.Action>();

        /// <summary>Seconds of game time each frame advances (before Time.timeScale).</summary>
        public static float FrameDeltaTime { get; set; } = 1f / 60f;

        /// <summary>True while a frame is being run.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>Raised each frame before the scripts' Update.</summary>
        public static event System.Action BeforeUpdate;

        /// <summary>Raised each frame after Update and the coroutines that resume after it, before LateUpdate.</summary>
        public static event System.Action AfterUpdate;

        /// <summary>Raised each frame after LateUpdate and WaitForEndOfFrame coroutines.</summary>
        public static event System.Action EndOfFrame;

        /// <summary>Exceptions thrown by scripts during messages and coroutines (also logged), oldest first.</summary>
        public static IList<System.Exception> Exceptions
        {
            get { return s_exceptions; }
        }

        /// <summary>Runs up to count frames; stops early once Application.Quit was called. Returns frames run.</summary>
        public static int RunFrames(int count)
        {
            int run = 0;
            while (run < count && !Application.QuitRequested)
            {
                Tick();
                run++;
            }
            return run;
        }

        /// <summary>Runs frames until the condition holds (checked before each frame) or maxFrames ran.</summary>
        public static bool RunUntil(System.Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                if (Application.QuitRequested)
                {
                    return false;
                }
                Tick();
            }
            return condition();
        }

        /// <summary>Runs one frame.</summary>
        public static void Tick()
        {
            InFrame = true;
            try
            {
                Time.BeginFrame(FrameDeltaTime);
                RunStarts();
                Raise(BeforeUpdate);
                // No FixedUpdate step runs: Unity sends FixedUpdate zero or more times per frame
                // before Update, but here scripts get only Update, LateUpdate and OnGUI.
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        Messages.Send(mb, "Update");
                    }
                }
                RunInvokes();
                Coroutines.Resume(false);
                Raise(AfterUpdate);
                RunStarts();
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        Messages.Send(mb, "LateUpdate");
                    }
                }
                // Unity calls OnGUI several times a frame, once per GUI event such as layout and
                // repaint; here it is sent once.
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled && Messages.HasMessage(mb, "OnGUI"))
                    {
                        Messages.Send(mb, "OnGUI");
                    }
                }
                Coroutines.Resume(true);
                Raise(EndOfFrame);
                // Unity carries out Destroy after the current Update loop and before rendering;
                // here pending destroys run only at this point, so LateUpdate, OnGUI and
                // end-of-frame coroutines still see the object.
                RunDestroys();
                while (s_endOfFrameActions.Count > 0)
                {
                    System.Action action = s_endOfFrameActions[0];
                    s_endOfFrameActions.RemoveAt(0);
                    Raise(action);
                }
            }
            finally
            {
                InFrame = false;
            }
        }

        internal static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.isActiveAndEnabled)
                {
                    if (value == null)
                    {
                        Messages.Send(mb, message);
                    }
                    else
                    {
                        Messages.SendWithValue(mb, message, value);
                    }
                }
            }
        }

        /// <summary>Forgets every object, coroutine and timer without sending messages; resets Time and Application.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
                go.m_destroyed = true;
            }
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_destroys.Clear();
            s_invokes.Clear();
            s_exceptions.Clear();
            s_endOfFrameActions.Clear();
            Coroutines.Clear();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Unload();
            Resources.Reset();
            BeforeUpdate = null;
            AfterUpdate = null;
            EndOfFrame = null;
            FrameDeltaTime = 1f / 60f;
            Time.Reset();
            Application.ResetState();
        }

        internal static void AtEndOfFrame(System.Action action)
        {
            s_endOfFrameActions.Add(action);
        }

        internal static void ReportException(System.Exception e)
        {
            s_exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void Raise(System.Action action)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (System.Exception e)
            {
                ReportException(e);
            }
        }

        private static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_awoken && !mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                    {
                        mb.m_started = true;
                        any = true;
                        Messages.Send(mb, "Start");
                    }
                }
            }
        }

        // List lookups by reference: Object.Equals follows Unity's destroyed-equals-null rule.
        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (ReferenceEquals(list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int index = IndexOfRef(list, item);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_gameObjects.ToArray();
        }

        // ---- components ----

        private static readonly HashSet<(GameObject, System.Type)> s_adding = new HashSet<(GameObject, System.Type)>();

        internal static Component AddComponent(GameObject go, System.Type type, bool sendMessages)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
                return null;
            }
            if (go.m_destroyed)
            {
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.m_transform;
            }
            if (type == typeof(RectTransform))
            {
                return ReplaceWithRectTransform(go);
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component " + type.Name + " because " + go.name + " already has one.");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (System.Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    // A requirement already being added further up (two components requiring each other) is not added again.
                    if (needed != null && !needed.IsAbstract && go.GetComponent(needed) == null && !s_adding.Contains((go, needed)))
                    {
                        s_adding.Add((go, type));
                        try
                        {
                            AddComponent(go, needed, sendMessages);
                        }
                        finally
                        {
                            s_adding.Remove((go, type));
                        }
                    }
                }
            }
            Component c = Construct(type, go);
            AttachConstructed(go, c);
            if (sendMessages)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && go.activeInHierarchy)
                {
                    Activate(mb);
                }
            }
            return c;
        }

        // Creates the component as Unity does: bound to its game object before its constructor and field initializers run.
        internal static Component Construct(System.Type type, GameObject go)
        {
            Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
            c.m_gameObject = go;
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (ctor == null)
            {
                // Unity makes such a component too, with no constructor run (its fields hold their defaults).
                return c;
            }
            try
            {
                ctor.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
            }
            c.m_gameObject = go;
            return c;
        }

        internal static void AttachConstructed(GameObject go, Component c)
        {
            go.m_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_behaviours.Add(mb);
            }
        }

        private static Component ReplaceWithRectTransform(GameObject go)
        {
            Transform old = go.m_transform;
            RectTransform rt = old as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = (RectTransform)Construct(typeof(RectTransform), go);
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null)
            {
                int index = IndexOfRef(old.m_parent.m_children, old);
                old.m_parent.m_children[index] = rt;
            }
            foreach (Transform child in old.m_children)
            {
                child.m_parent = rt;
                rt.m_children.Add(child);
            }
            old.m_children.Clear();
            go.m_components[IndexOfRef(go.m_components, old)] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
            return rt;
        }

        // Awake (once) then OnEnable for a script whose game object is active.
        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enabledSent && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enabledSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_enabledSent)
            {
                mb.m_enabledSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_enabled)
            {
                Activate(mb);
            }
            else
            {
                Deactivate(mb);
            }
        }

        // ---- activation of hierarchies ----

        private static void CollectActive(Transform t, List<GameObject> list)
        {
            if (!t.m_gameObject.m_activeSelf)
            {
                return;
            }
            list.Add(t.m_gameObject);
            foreach (Transform child in t.m_children)
            {
                CollectActive(child, list);
            }
        }

        private static void CollectAll(Transform t, List<GameObject> list)
        {
            list.Add(t.m_gameObject);
            foreach (Transform child in t.m_children)
            {
                CollectAll(child, list);
            }
        }

        // The object became active in the hierarchy: Awake/OnEnable for it and its active descendants.
        internal static void ActivateHierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectActive(root.m_transform, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_destroyed && go.activeInHierarchy)
                    {
                        Activate(mb);
                    }
                }
            }
        }

        // The object became inactive in the hierarchy: OnDisable and coroutines stopped in it and its descendants.
        internal static void DeactivateHierarchy(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectAll(root.m_transform, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_destroyed)
                    {
                        Deactivate(mb);
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy p;
            p.target = obj;
            p.dueTime = Time.time + delay;
            s_destroys.Add(p);
        }

        private static void RunDestroys()
        {
            List<PendingDestroy> due = new List<PendingDestroy>();
            for (int i = s_destroys.Count - 1; i >= 0; i--)
            {
                if (s_destroys[i].dueTime <= Time.time)
                {
                    due.Insert(0, s_destroys[i]);
                    s_destroys.RemoveAt(i);
                }
            }
            foreach (PendingDestroy p in due)
            {
                if (!p.target.m_destroyed)
                {
                    p.target.DestroyNow();
                }
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_destroyed)
            {
                return;
            }
            // Unity refuses to destroy a Transform and logs an error; this stub destroys the whole
            // game object instead.
            if (c is Transform)
            {
                DestroyGameObject(c.m_gameObject);
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                if (mb.m_awoken)
                {
                    Messages.Send(mb, "OnDestroy");
                }
                Coroutines.StopAll(mb);
                CancelInvoke(mb, null);
                RemoveRef(s_behaviours, mb);
            }
            RemoveRef(c.m_gameObject.m_components, c);
            c.m_destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            List<GameObject> list = new List<GameObject>();
            CollectAll(go.m_transform, list);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        Deactivate(mb);
                    }
                }
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_destroyed)
                    {
                        if (mb.m_awoken)
                        {
                            Messages.Send(mb, "OnDestroy");
                        }
                        Coroutines.StopAll(mb);
                        CancelInvoke(mb, null);
                        RemoveRef(s_behaviours, mb);
                    }
                }
            }
            Transform parent = go.m_transform.m_parent;
            if (parent != null)
            {
                RemoveRef(parent.m_children, go.m_transform);
                go.m_transform.m_parent = null;
            }
            foreach (GameObject g in list)
            {
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
                RemoveRef(s_gameObjects, g);
                g.m_destroyed = true;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate)
        {
            InvokeEntry e = new InvokeEntry();
            e.owner = owner;
            e.methodName = methodName;
            e.dueTime = Time.time + delay;
            e.repeatRate = repeatRate;
            s_invokes.Add(e);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (methodName == null || e.methodName == methodName));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.dueTime > Time.time || !s_invokes.Contains(e))
                {
                    continue;
                }
                if (e.owner.m_destroyed)
                {
                    s_invokes.Remove(e);
                    continue;
                }
                if (e.repeatRate > 0f)
                {
                    e.dueTime += e.repeatRate;
                }
                else
                {
                    s_invokes.Remove(e);
                }
                if (e.owner.m_gameObject.activeInHierarchy)
                {
                    Messages.Send(e.owner, e.methodName);
                }
            }
        }
    }
}
