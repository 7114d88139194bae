// Stand-in for small Unity engine helpers (Unity engine, not rebuilt): Gradient (real evaluation), LayerMask,
// Graphics.Blit and Gizmos (drawing no-ops), Physics2D point queries over BoxCollider2D.
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [System.Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [System.Serializable]
    public class Gradient
    {
        [SerializeField] private GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Linear blend between the keys around time.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_colorKeys.Length > 0)
            {
                c = m_colorKeys[0].color;
                for (int i = 0; i < m_colorKeys.Length; i++)
                {
                    if (time <= m_colorKeys[i].time)
                    {
                        if (i > 0)
                        {
                            GradientColorKey a = m_colorKeys[i - 1];
                            GradientColorKey b = m_colorKeys[i];
                            float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 0f;
                            c = Color.Lerp(a.color, b.color, t);
                        }
                        else
                        {
                            c = m_colorKeys[0].color;
                        }
                        break;
                    }
                    c = m_colorKeys[i].color;
                }
            }
            float alpha = 1f;
            if (m_alphaKeys.Length > 0)
            {
                alpha = m_alphaKeys[0].alpha;
                for (int i = 0; i < m_alphaKeys.Length; i++)
                {
                    if (time <= m_alphaKeys[i].time)
                    {
                        if (i > 0)
                        {
                            GradientAlphaKey a = m_alphaKeys[i - 1];
                            GradientAlphaKey b = m_alphaKeys[i];
                            float t = b.time > a.time ? (time - a.time) / (b.time - a.time) : 0f;
                            alpha = Mathf.Lerp(a.alpha, b.alpha, t);
                        }
                        else
                        {
                            alpha = m_alphaKeys[0].alpha;
                        }
                        break;
                    }
                    alpha = m_alphaKeys[i].alpha;
                }
            }
            c.a = alpha;
            return c;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get; set; }

        public static int NameToLayer(string layerName)
        {
            // Only these built-in names are known, so a layer named in the project's settings
            // gives -1 here, where Unity returns its index.
            return System.Array.IndexOf(s_names, layerName);
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied, so dest keeps its content; Unity's Blit renders source into dest,
        /// through the material's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // Zero-length rays only: the enabled active colliders whose box contains the origin.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            // The direction is never read, so only colliders at the origin are hit; Unity casts
            // along direction without a distance limit and returns the hits ordered by distance.
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled && c.OverlapPoint(origin))
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin });
                }
            }
            return hits.ToArray();
        }
    }
}
