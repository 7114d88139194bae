// Stand-in for Unity's rendering and audio components (Unity engine, not rebuilt: drawing and sound are no-ops):
// Canvas, CanvasGroup, Camera, Renderer kinds, AudioSource, ParticleSystem, 2D colliders hold their values.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public enum CameraClearFlags
    {
        Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4
    }

    public enum CameraType
    {
        Game = 1, SceneView = 2, Preview = 4
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_renderMode;
        [SerializeField] private int m_sortingOrder;
        [SerializeField] private bool m_overrideSorting;
        [SerializeField] private string m_sortingLayerName = "Default";
        [SerializeField] private float m_planeDistance = 100f;
        [SerializeField] private Camera m_worldCamera;

        public RenderMode renderMode { get { return m_renderMode; } set { m_renderMode = value; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public bool overrideSorting { get { return m_overrideSorting; } set { m_overrideSorting = value; } }
        public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
        public float planeDistance { get { return m_planeDistance; } set { m_planeDistance = value; } }
        public Camera worldCamera { get { return m_worldCamera; } set { m_worldCamera = value; } }
        public float scaleFactor { get; set; } = 1f;
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas[] all = GetComponentsInParent<Canvas>(true);
                return all.Length > 0 ? all[all.Length - 1] : this;
            }
        }

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_alpha = 1f;
        [SerializeField] private bool m_interactable = true;
        [SerializeField] private bool m_blocksRaycasts = true;
        [SerializeField] private bool m_ignoreParentGroups;

        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
        public bool blocksRaycasts { get { return m_blocksRaycasts; } set { m_blocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_ignoreParentGroups; } set { m_ignoreParentGroups = value; } }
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

        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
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

        public static Camera[] allCameras
        {
            get { return FindObjectsOfType<Camera>(); }
        }

        // Orthographic projection of the camera looking down +z from its position (rotation ignored).
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            float halfH = m_orthographicSize;
            float halfW = halfH * aspect;
            float x = ((position.x - pr.x) / pr.width * 2f - 1f) * halfW;
            float y = ((position.y - pr.y) / pr.height * 2f - 1f) * halfH;
            Vector3 p = transform.position;
            return new Vector3(p.x + x, p.y + y, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            float halfH = m_orthographicSize;
            float halfW = halfH * aspect;
            Vector3 p = transform.position;
            float x = ((position.x - p.x) / halfW + 1f) / 2f * pr.width + pr.x;
            float y = ((position.y - p.y) / halfH + 1f) / 2f * pr.height + pr.y;
            return new Vector3(x, y, position.z - p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return ScreenToWorldPoint(new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            Rect pr = pixelRect;
            return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
        }

        public void Render()
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_enabled = true;
        [SerializeField] private Material m_sharedMaterial;
        [SerializeField] private int m_sortingOrder;
        [SerializeField] private string m_sortingLayerName = "Default";

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get { return m_sortingOrder; } set { m_sortingOrder = value; } }
        public string sortingLayerName { get { return m_sortingLayerName; } set { m_sortingLayerName = value; } }
        public int sortingLayerID { get; set; }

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

        public Material[] sharedMaterials
        {
            get { return m_sharedMaterial != null ? new[] { m_sharedMaterial } : new Material[0]; }
            set { m_sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] materials
        {
            get { return m_sharedMaterial != null ? new[] { material } : new Material[0]; }
            set { sharedMaterials = value; }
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
        public Mesh sharedMesh { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private Color m_color = Color.white;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }
        public Color color { get { return m_color; } set { m_color = value; } }
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_clip;
        [SerializeField] private float m_volume = 1f;
        [SerializeField] private bool m_loop;
        [SerializeField] private bool m_playOnAwake = true;
        private float m_startTime = -1f;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_loop; } set { m_loop = value; } }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;

        // Playing lasts the clip's length in game time (looping: until stopped); no sound is made.
        public bool isPlaying
        {
            get
            {
                if (m_startTime < 0f)
                {
                    return false;
                }
                return m_loop || (m_clip != null && Time.time - m_startTime < m_clip.length);
            }
        }

        public float time { get { return m_startTime < 0f ? 0f : Time.time - m_startTime; } set { } }
        public void Play() { m_startTime = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_startTime = -1f; }
        public void Pause() { m_startTime = -1f; }
        public void UnPause() { }
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_playing;

        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        public void Play() { m_playing = true; }
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Stop(bool withChildren) { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        public bool OverlapPoint(Vector2 point)
        {
            BoxCollider2D box = this as BoxCollider2D;
            if (box == null)
            {
                return false;
            }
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
