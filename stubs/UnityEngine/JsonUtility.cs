// Stand-in for UnityEngine.JsonUtility (Unity engine, not rebuilt): JSON of an object's serialized fields (public or
// [SerializeField]), as Unity's serializer sees them, over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonNode node = ToNode(obj, 0);
            return node.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, System.Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Any type is built through its constructor here, MonoBehaviour and ScriptableObject
            // types included, for which Unity's FromJson throws and FromJsonOverwrite has to be
            // used instead.
            object target = Create(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonObject root = JsonNode.Parse(json) as JsonObject;
            if (root == null)
            {
                throw new System.ArgumentException("JSON must represent an object type.");
            }
            Fill(root, objectToOverwrite);
        }

        private static object Create(System.Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        private static IEnumerable<FieldInfo> Fields(System.Type type)
        {
            List<System.Type> chain = new List<System.Type>();
            for (System.Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(System.ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (System.Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(System.NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    // Readonly fields and fields whose type lacks [Serializable] are not left out
                    // here, so they are written and read, while Unity's serializer skips both.
                    if (serialized && !typeof(System.Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static JsonNode ToNode(object value, int depth)
        {
            if (value == null)
            {
                return null;
            }
            System.Type t = value.GetType();
            if (value is string s)
            {
                return JsonValue.Create(s);
            }
            if (value is bool b)
            {
                return JsonValue.Create(b);
            }
            if (t.IsEnum)
            {
                return JsonValue.Create(System.Convert.ToInt64(value));
            }
            if (value is float f)
            {
                return JsonValue.Create(f);
            }
            if (value is double d)
            {
                return JsonValue.Create(d);
            }
            if (t.IsPrimitive)
            {
                return JsonValue.Create(System.Convert.ToDecimal(value));
            }
            if (value is Object o)
            {
                return new JsonObject { ["instanceID"] = o.GetInstanceID() };
            }
            if (value is IList list)
            {
                JsonArray array = new JsonArray();
                foreach (object item in list)
                {
                    array.Add(ToNode(item, depth + 1));
                }
                return array;
            }
            JsonObject obj = new JsonObject();
            if (depth > 10)
            {
                return obj;
            }
            foreach (FieldInfo field in Fields(t))
            {
                object v = field.GetValue(value);
                if (v == null && field.FieldType == typeof(string))
                {
                    v = "";
                }
                // A null array, list or class field is left out of the JSON here; Unity keeps no
                // null for these and writes an empty array or an object of default values.
                if (v == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }
                obj[field.Name] = ToNode(v, depth + 1);
            }
            return obj;
        }

        private static void Fill(JsonObject json, object target)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                JsonNode node;
                if (json.TryGetPropertyValue(field.Name, out node))
                {
                    field.SetValue(target, FromNode(node, field.FieldType, field.GetValue(target)));
                }
            }
        }

        private static object FromNode(JsonNode node, System.Type type, object existing)
        {
            if (node == null)
            {
                return type.IsValueType ? System.Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node.GetValue<string>();
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type.IsEnum)
            {
                return System.Enum.ToObject(type, node.GetValue<long>());
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(node.GetValue<double>(), type, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray)
            {
                JsonArray arr = (JsonArray)node;
                System.Array result = System.Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++)
                {
                    result.SetValue(FromNode(arr[i], type.GetElementType(), null), i);
                }
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)System.Activator.CreateInstance(type);
                foreach (JsonNode item in (JsonArray)node)
                {
                    list.Add(FromNode(item, type.GetGenericArguments()[0], null));
                }
                return list;
            }
            object target = existing ?? Create(type);
            Fill((JsonObject)node, target);
            return target;
        }
    }
}
