// Stand-in for the Unity engine's message sending (not rebuilt): finds a script's Awake/Start/Update/... method by
// name through reflection, as Unity does, and calls it; exceptions are logged and the loop goes on.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<System.Type, Dictionary<string, MethodInfo[]>> s_cache =
            new Dictionary<System.Type, Dictionary<string, MethodInfo[]>>();

        // Methods of that name declared on the script type or its bases up to MonoBehaviour, most derived first.
        private static MethodInfo[] Find(System.Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_cache[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[name] = found;
            }
            return found;
        }

        private static MethodInfo Pick(Object target, string name, bool withValue)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            MethodInfo withOne = null;
            foreach (MethodInfo m in methods)
            {
                int count = m.GetParameters().Length;
                if (count == 0 && !withValue)
                {
                    return m;
                }
                if (count == 1 && withOne == null)
                {
                    withOne = m;
                }
            }
            if (withOne != null)
            {
                return withOne;
            }
            return methods.Length > 0 ? methods[0] : null;
        }

        private static object Call(Object target, MethodInfo method, object value, out bool failed)
        {
            failed = false;
            object[] args = null;
            ParameterInfo[] ps = method.GetParameters();
            if (ps.Length == 1)
            {
                object arg = value;
                if (arg == null && ps[0].ParameterType.IsValueType)
                {
                    arg = System.Activator.CreateInstance(ps[0].ParameterType);
                }
                args = new object[] { arg };
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                failed = true;
                EngineLoop.ReportException(e.InnerException ?? e);
            }
            catch (System.ArgumentException e)
            {
                failed = true;
                EngineLoop.ReportException(e);
            }
            return null;
        }

        // Sends an engine message (Awake, Start, Update...); an IEnumerator result runs as a coroutine.
        internal static bool Send(Object target, string name)
        {
            MethodInfo m = Pick(target, name, false);
            if (m == null || m.GetParameters().Length != 0)
            {
                return false;
            }
            bool failed;
            object result = Call(target, m, null, out failed);
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            // Whatever message returned the IEnumerator, it is started as a coroutine, Update
            // included; Unity runs Start as a coroutine this way but reports an error for an
            // Update that returns IEnumerator.
            if (routine != null && mb != null && !mb.m_destroyed)
            {
                Coroutines.Start(mb, routine, name);
            }
            return true;
        }

        internal static bool HasMessage(MonoBehaviour target, string name)
        {
            return Find(target.GetType(), name).Length > 0;
        }

        internal static bool SendWithValue(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(target, name, value != null);
            if (m == null)
            {
                return false;
            }
            bool failed;
            object result = Call(target, m, value, out failed);
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !target.m_destroyed)
            {
                Coroutines.Start(target, routine, name);
            }
            return true;
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Pick(target, name, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                return null;
            }
            bool failed;
            return Call(target, m, value, out failed) as IEnumerator;
        }
    }
}
