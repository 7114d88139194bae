// Stand-in for Unity's rendering and audio components (Unity engine, not rebuilt: drawing and sound are no-ops):
// Canvas, CanvasGroup, Camera, Renderer kinds, AudioSource, ParticleSystem, 2D colliders hold their values.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1, Color = 2, SolidColor = 2
    }

    public enum CameraType
    {
        Game = 1
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_alpha = 1f;
        [SerializeField] private bool m_interactable = true;
        [SerializeField] private bool m_blocksRaycasts = true;

        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
        public bool blocksRaycasts { get { return m_blocksRaycasts; } set { m_blocksRaycasts = value; } }
    }

    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_depth;
        [SerializeField] private bool m_orthographic = true;
        [SerializeField] private float m_orthographicSize = 5f;
        [SerializeField] private float m_fieldOfView = 60f;
        [SerializeField] private int m_cullingMask = -1;
        [SerializeField] private CameraClearFlags m_clearFlags = CameraClearFlags.Skybox;
        [SerializeField] private Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

        public float depth { get { return m_depth; } set { m_depth = value; } }
        public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
        public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
        public int cullingMask { get { return m_cullingMask; } set { m_cullingMask = value; } }
        public CameraClearFlags clearFlags { get { return m_clearFlags; } set { m_clearFlags = value; } }
        public Color backgroundColor { get { return m_backgroundColor; } set { m_backgroundColor = value; } }
        public Rect rect { get { return m_rect; } set { m_rect = value; } }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public CameraType cameraType { get; set; } = CameraType.Game;

        public Rect pixelRect
        {
            get { return new Rect(m_rect.x * Screen.width, m_rect.y * Screen.height, m_rect.width * Screen.width, m_rect.height * Screen.height); }
            set { m_rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        private float? m_aspect;

        // The width over the height of the view, unless set.
        public float aspect
        {
            get { return m_aspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
            set { m_aspect = value; }
        }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Orthographic projection of the camera looking down +z from its position (rotation ignored).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The orthographic flag is not read, so this math stays orthographic even when
            // orthographic is false, where Unity would project through fieldOfView.
            Rect pr = pixelRect;
            float halfH = m_orthographicSize;
            float halfW = halfH * aspect;
            float x = ((position.x - pr.x) / pr.width * 2f - 1f) * halfW;
            float y = ((position.y - pr.y) / pr.height * 2f - 1f) * halfH;
            Vector3 p = transform.position;
            return new Vector3(p.x + x, p.y + y, p.z + position.z);
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_enabled = true;
        [SerializeField] private Material m_sharedMaterial;
        [SerializeField] private int m_sortingOrder;
        [SerializeField] private string m_sortingLayerName = "Default";

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set { m_sharedMaterial = value; }
        }

        // Like Unity, reading material gives this renderer its own copy of the shared material.
        private bool m_ownsMaterial;

        public Material material
        {
            get
            {
                if (!m_ownsMaterial && m_sharedMaterial != null)
                {
                    m_sharedMaterial = new Material(m_sharedMaterial);
                    m_ownsMaterial = true;
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_ownsMaterial = true;
            }
        }

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private Color m_color = Color.white;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public sealed class AudioSource : Behaviour
    {
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_playing;
        /// <summary>
        /// Nothing here sets m_playing, so isStopped is always true; in Unity it is false while the
        /// system plays.
        /// </summary>
        public bool isStopped { get { return !m_playing; } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        public bool OverlapPoint(Vector2 point)
        {
            BoxCollider2D box = this as BoxCollider2D;
            // Any collider other than BoxCollider2D reports no overlap here, unlike Unity, which
            // tests each collider against its own shape.
            if (box == null)
            {
                return false;
            }
            // Rotation is ignored and the box stays axis-aligned at the scaled size; Unity tests
            // the box as rotated with its transform.
            Vector3 p = transform.position;
            Vector3 s = transform.lossyScale;
            Vector2 size = new Vector2(box.size.x * s.x, box.size.y * s.y);
            Vector2 center = new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            return new Rect(center - size / 2f, size).Contains(point);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
}
