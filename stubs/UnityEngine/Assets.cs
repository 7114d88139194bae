// Stand-in for the Unity engine's asset types (Unity engine, not rebuilt: no rendering or audio): Texture(2D),
// RenderTexture, Sprite, Material, Shader, AudioClip, TextAsset, Font, Mesh hold their values; pixels are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ETC_RGB4 = 34
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0, Default = 7
    }

    public class Texture : Object
    {
        [SerializeField]
        internal int m_width = 2;
        [SerializeField]
        internal int m_height = 2;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public class Texture2D : Texture
    {
        private Color32[] m_pixels;
        private byte[] m_raw;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
        {
            m_width = width;
            m_height = height;
            this.format = format;
            m_pixels = new Color32[width * height];
        }

        internal Texture2D() : this(2, 2)
        {
        }

        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
            {
                m_pixels[y * m_width + x] = color;
            }
        }

        public void Apply()
        {
        }

        public void LoadRawTextureData(byte[] data)
        {
            // Any length is accepted and the pixel array is left as it was; Unity checks the
            // length against the texture size and loads the data into its pixels.
            m_raw = (byte[])data.Clone();
        }

        public byte[] GetRawTextureData()
        {
            if (m_raw != null)
            {
                return (byte[])m_raw.Clone();
            }
            // Pixels always come out as four RGBA bytes each, even for ETC_RGB4; Unity returns the
            // data in the texture's own format.
            byte[] bytes = new byte[m_pixels.Length * 4];
            for (int i = 0; i < m_pixels.Length; i++)
            {
                bytes[i * 4] = m_pixels[i].r;
                bytes[i * 4 + 1] = m_pixels[i].g;
                bytes[i * 4 + 2] = m_pixels[i].b;
                bytes[i * 4 + 3] = m_pixels[i].a;
            }
            return bytes;
        }

        // Reads the image size from PNG or JPEG data; the pixels are not decoded (nothing is drawn).
        public bool LoadImage(byte[] data)
        {
            int w;
            int h;
            if (!ImageSize.TryRead(data, out w, out h))
            {
                return false;
            }
            m_width = w;
            m_height = h;
            m_pixels = new Color32[w * h];
            // The format is left unchanged here; Unity's LoadImage switches a PNG to ARGB32 and a
            // JPEG to RGB24.
            m_raw = null;
            return true;
        }
    }

    internal static class ImageSize
    {
        internal static bool TryRead(byte[] d, out int w, out int h)
        {
            w = 0;
            h = 0;
            if (d == null || d.Length < 24)
            {
                return false;
            }
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return w > 0 && h > 0;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            m_width = width;
            m_height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        private bool created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public void DiscardContents() { }
        public void MarkRestoreExpected() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField]
        private Texture2D m_texture;
        [SerializeField]
        private Rect m_rect;
        [SerializeField]
        private Vector2 m_pivot;
        [SerializeField]
        private float m_pixelsPerUnit = 100f;

        internal Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.m_texture = texture;
            s.m_rect = rect;
            s.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }

        public Texture2D texture { get { return m_texture; } }
        public bool packed { get { return false; } }
    }

    public sealed class Shader : Object
    {
        private static readonly List<string> s_properties = new List<string>();

        internal Shader()
        {
        }

        public static Shader Find(string name)
        {
            // A shader is always returned here; Unity's Find returns null when no shader has that
            // name.
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID(string name)
        {
            // IDs here are 1, 2, 3 and so on in order of first request, so a first "_MainTex" gets
            // 1; Unity's IDs are arbitrary numbers that can differ between runs.
            int index = s_properties.IndexOf(name);
            if (index < 0)
            {
                s_properties.Add(name);
                index = s_properties.Count - 1;
            }
            return index + 1;
        }

        internal static string PropertyName(int id)
        {
            return id > 0 && id <= s_properties.Count ? s_properties[id - 1] : "#" + id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> kv in mat.m_values)
            {
                m_values[kv.Key] = kv.Value;
            }
        }

        private T Get<T>(string name, T fallback)
        {
            object v;
            return m_values.TryGetValue(name, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>
        /// True only for properties set on this material; Unity's HasProperty is true for every
        /// property the shader declares, set or not.
        /// </summary>
        public bool HasProperty(string name) { return m_values.ContainsKey(name); }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.PropertyName(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int id) { return GetTexture(Shader.PropertyName(id)); }
        public void SetFloat(string name, float value) { m_values[name] = value; }
        public void SetVector(string name, Vector4 value) { m_values[name] = value; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class TextAsset : Object
    {
        [SerializeField]
        internal byte[] m_bytes = new byte[0];

        public TextAsset()
        {
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
    }
}
