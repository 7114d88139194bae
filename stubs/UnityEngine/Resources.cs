// Stand-in for UnityEngine.Resources (Unity engine, not rebuilt): loads from a folder the host sets (Resources.RootPath,
// else UNITY_RESOURCES_PATH): text files as TextAsset, PNG/JPEG as Texture2D or Sprite (size read, pixels not drawn).
// Where an asset is missing, a blank placeholder of the asked type is returned (prefabs: an empty GameObject asset).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };
        private static string s_rootPath;

        /// <summary>The folder asset paths are looked up in (like Assets/Resources).</summary>
        public static string RootPath
        {
            get
            {
                if (s_rootPath == null)
                {
                    s_rootPath = System.Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? "";
                }
                return s_rootPath;
            }
            set
            {
                s_rootPath = value;
                s_cache.Clear();
            }
        }

        /// <summary>
        /// The host's prefabs by path (the start builds them from its resources): asked for a GameObject before a
        /// blank placeholder is handed out; null where the host has none.
        /// </summary>
        public static System.Func<string, GameObject> PrefabLoader { get; set; }

        /// <summary>Paths for which a blank placeholder was handed out, in order of first request.</summary>
        public static readonly List<string> MissingAssets = new List<string>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, System.Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (s_cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            Object asset = LoadFile(path, systemTypeInstance);
            if (asset == null && PrefabLoader != null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance)))
            {
                GameObject prefab = PrefabLoader(path);
                asset = prefab == null || systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? prefab : prefab.GetComponent(systemTypeInstance);
            }
            if (asset == null)
            {
                if (!MissingAssets.Contains(path))
                {
                    MissingAssets.Add(path);
                }
                asset = Placeholder(systemTypeInstance, path);
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
            }
            s_cache[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            string dir = Path.Combine(RootPath, path);
            if (RootPath.Length > 0 && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string rel = Path.Combine(path, Path.GetFileNameWithoutExtension(file)).Replace('\\', '/');
                    Object o = LoadFile(rel, systemTypeInstance);
                    if (o != null)
                    {
                        o.name = Path.GetFileNameWithoutExtension(file);
                        result.Add(o);
                    }
                }
            }
            else
            {
                Object single = LoadFile(path, systemTypeInstance);
                if (single != null)
                {
                    result.Add(single);
                }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, System.Type type)
        {
            ResourceRequest request = new ResourceRequest();
            // The asset is loaded at once, before the request is returned, unlike Unity, where the
            // load runs in the background and the asset is ready only once the request is done.
            request.m_asset = Load(path, type);
            return request;
        }

        private static string FindFile(string path, string[] extensions)
        {
            if (RootPath.Length == 0)
            {
                return null;
            }
            string basePath = Path.Combine(RootPath, path);
            foreach (string ext in extensions)
            {
                if (File.Exists(basePath + ext))
                {
                    return basePath + ext;
                }
            }
            return null;
        }

        private static Object LoadFile(string path, System.Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)) || typeof(TextAsset).IsAssignableFrom(type))
            {
                string file = FindFile(path, s_textExtensions);
                if (file != null)
                {
                    TextAsset t = new TextAsset();
                    t.m_bytes = File.ReadAllBytes(file);
                    return t;
                }
            }
            if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Sprite))
            {
                string file = FindFile(path, s_imageExtensions);
                if (file != null)
                {
                    Texture2D tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = Path.GetFileNameWithoutExtension(file);
                    if (type == typeof(Sprite))
                    {
                        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    }
                    return tex;
                }
            }
            return null;
        }

        // A blank object of the asked type; a prefab is an empty GameObject kept out of the scene.
        private static Object Placeholder(System.Type type, string path)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                return GameObject.CreateAsset(Path.GetFileName(path));
            }
            if (type == typeof(Sprite))
            {
                return Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
            }
            if (type == typeof(Texture))
            {
                return new Texture2D(2, 2);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                return ScriptableObject.CreateInstance(type);
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject go = GameObject.CreateAsset(Path.GetFileName(path));
                return EngineLoop.AddComponent(go, type, false);
            }
            if (type.IsAbstract)
            {
                return null;
            }
            System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (ctor != null)
            {
                return (Object)ctor.Invoke(null);
            }
            if (type == typeof(Material))
            {
                return new Material(Shader.Find("Default"));
            }
            return (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void Reset()
        {
            s_cache.Clear();
            MissingAssets.Clear();
        }
    }
}
