// Stand-in for Unity's object cloning (Unity engine, not rebuilt): Instantiate copies a GameObject hierarchy with its
// components' serialized fields (public or [SerializeField]: values, arrays, lists, [Serializable] classes), and
// references into the copied hierarchy point at the copies; then Awake/OnEnable run as Unity does.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Instantiation
    {
        private static readonly Dictionary<System.Type, FieldInfo[]> s_fields = new Dictionary<System.Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || !original)
            {
                throw new System.ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (sourceGo == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Object, Object>> pairs = new List<KeyValuePair<Object, Object>>();
            GameObject root = CreateCopies(sourceGo, map, pairs);
            foreach (KeyValuePair<Object, Object> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            root.name = sourceGo.name + "(Clone)";

            Transform rt = root.m_transform;
            if (parent != null)
            {
                Vector3 localPos = rt.localPosition;
                Quaternion localRot = rt.m_localRotation;
                Vector3 localScale = rt.m_localScale;
                Vector3 worldPos = sourceGo.m_transform.position;
                Quaternion worldRot = sourceGo.m_transform.rotation;
                rt.m_parent = parent;
                parent.m_children.Add(rt);
                if (worldPositionStays)
                {
                    rt.position = worldPos;
                    rt.rotation = worldRot;
                }
                else
                {
                    rt.localPosition = localPos;
                    rt.m_localRotation = localRot;
                    rt.m_localScale = localScale;
                }
            }
            if (position.HasValue)
            {
                rt.position = position.Value;
            }
            if (rotation.HasValue)
            {
                rt.rotation = rotation.Value;
            }
            if (root.activeInHierarchy)
            {
                EngineLoop.ActivateHierarchy(root);
            }
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        private static GameObject CreateCopies(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Object, Object>> pairs)
        {
            GameObject copy = new GameObject(source.name, source.m_transform is RectTransform);
            copy.m_activeSelf = source.m_activeSelf;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.m_transform] = copy.m_transform;
            pairs.Add(new KeyValuePair<Object, Object>(source.m_transform, copy.m_transform));
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component cc = EngineLoop.Construct(c.GetType(), copy);
                EngineLoop.AttachConstructed(copy, cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Object, Object>(c, cc));
            }
            foreach (Transform child in source.m_transform.m_children)
            {
                GameObject childCopy = CreateCopies(child.m_gameObject, map, pairs);
                childCopy.m_transform.m_parent = copy.m_transform;
                copy.m_transform.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        private static Object CloneAsset(Object original)
        {
            System.Type type = original.GetType();
            Object copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (ctor != null)
            {
                ctor.Invoke(copy, null);
            }
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceComparer.Instance));
            copy.name = original.name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if (so != null)
            {
                so.SendAwake();
            }
            return copy;
        }

        // Fields Unity serializes: public (not [NonSerialized], not readonly) or [SerializeField], of serializable types.
        private static FieldInfo[] SerializedFields(System.Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (System.Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsDefined(typeof(SerializeField), false);
                    bool isPublic = f.IsPublic && !f.IsDefined(typeof(System.NonSerializedAttribute), false) && !f.IsInitOnly;
                    // A field marked [SerializeField] is taken here even when it is readonly,
                    // while Unity serializes no readonly field.
                    if ((marked || isPublic) && IsSerializableType(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            s_fields[type] = result;
            return result;
        }

        private static bool IsSerializableType(System.Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(System.Delegate).IsAssignableFrom(t) || t.IsPointer)
            {
                return false;
            }
            if (t.IsArray)
            {
                // A jagged array such as int[][] passes here because only the outer rank is
                // checked; Unity does not serialize jagged arrays.
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A nested list such as List<List<int>> passes here too, while Unity serializes no
                // nested container types.
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsGenericType && !t.IsValueType)
            {
                return IsMarkedSerializable(t) && !t.IsAbstract && !typeof(IDictionary).IsAssignableFrom(t);
            }
            // Any struct type passes here without [Serializable]; Unity serializes a custom struct
            // only when it carries that attribute.
            return (t.IsValueType || IsMarkedSerializable(t)) && !t.IsAbstract && !t.IsInterface && !typeof(IDictionary).IsAssignableFrom(t);
        }

        private static bool IsMarkedSerializable(System.Type t)
        {
            return t.IsDefined(typeof(System.SerializableAttribute), false);
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the copy; Unity's
            // serializer keeps no null for such fields and gives the copy a new instance with
            // default values.
            if (value == null)
            {
                return null;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            System.Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            System.Array array = value as System.Array;
            if (array != null)
            {
                System.Array copy = System.Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)System.Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // Past a depth of 7 the nested instance is shared with the original rather than
            // copied; Unity's serializer instead stops at a nesting depth of 10 and leaves deeper
            // levels out.
            if (depth > 7 || t.IsValueType && SerializedFields(t).Length == 0)
            {
                return value;
            }
            object instance;
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            instance = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
            if (t.IsValueType)
            {
                instance = value;
            }
            foreach (FieldInfo f in SerializedFields(t))
            {
                f.SetValue(instance, CopyValue(f.GetValue(value), map, depth + 1));
            }
            return instance;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
