/*
 * Runs a full-screen image effect over what the scene camera and the cameras before it would draw.
 * Those cameras are redirected into a screen-sized RenderTexture. A child camera, placed one small
 * depth step above the scene camera, then draws only a quad that shows that texture, and the
 * effect component sits on that child camera. Camera, quad and texture are created lazily by their
 * properties, or up front by WarumUp. PrepareRenderingCameras builds the camera list that
 * EnableImageEffect redirects and DisableImageEffect restores.
 */
using UnityEngine;
using System.Collections.Generic;
using Mana.GameComponent;

namespace Mana.Render.PostEffect
{
    [RequireComponent(typeof(Camera))]
    public class PostEffectCamera : GameBehaviour
    {
        [SerializeField]
        public string imageEffectLayerName;

        [SerializeField]
        public Shader drawTextureShader;

        //用于显示的RenderTexture
        private RenderTexture _renderTarget;


        //需要做特效的摄像机
        private Camera _sceneCamera;


        /// <summary>
        /// Cameras that render into RenderTarget while an effect is on, sorted by ascending depth;
        /// null until PrepareRenderingCameras first runs.
        /// </summary>
        private List<Camera> previousCameras;
        //用于特效渲染的摄像机
        private Camera _imageEffectCamera;
        //用于显示在特效图像摄像机视口的Renderer
        private Renderer _fullScreenQuadRenderer;

        /// <summary>
        /// Added to the scene camera's depth so the effect camera renders after it; a larger value
        /// could push it past other cameras.
        /// </summary>
        [Range(0, 1)]
        [SerializeField]
        public float cameraDepthOffset = 0.01f;

        [SerializeField]
        public bool warmUpOnStart = true;

        private Camera SceneCamera
        {
            get
            {
                if (_sceneCamera == null)
                {
                    _sceneCamera = GetComponent<Camera>();
                }

                return _sceneCamera;
            }
        }

        /// <summary>
        /// Reading this creates the child camera if it does not exist yet, so even a comparison
        /// against it in PrepareRenderingCameras builds it.
        /// </summary>
        public Camera ImageEffectCamera
        {
            get
            {
                if (_imageEffectCamera == null)
                {
                    _imageEffectCamera = CreateImageEffectCamera();
                }

                return _imageEffectCamera;
            }
        }

        private Renderer FullScreenQuadRenderer
        {
            get
            {
                if (_fullScreenQuadRenderer == null)
                {
                    _fullScreenQuadRenderer = CreateFullScreenQuadRenderer(ImageEffectCamera, drawTextureShader);
                }
                return _fullScreenQuadRenderer;
            }
        }


        private RenderTexture RenderTarget
        {
            get
            {
                if (_renderTarget == null)
                {
                    _renderTarget = CreateRenderTexture();
                }
                return _renderTarget;
            }
        }

        private Camera CreateImageEffectCamera()
        {
            GameObject obj = new GameObject();
            obj.name = "ImageEffectCamera";
            // Parented with zero offset and no rotation, so it always looks exactly where the
            // scene camera looks.
            obj.transform.parent = this.SceneCamera.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;

            // Inverse of the parent's world scale, so the child ends up at scale 1; for example, a
            // parent lossy scale of (2,2,1) gives a local scale of (0.5,0.5,1).
            Vector3 parentScale = this.SceneCamera.transform.lossyScale;
            obj.transform.localScale = new Vector3(1 / parentScale.x, 1 / parentScale.y, 1 / parentScale.z);
            //添加摄象组件

            Camera camera = obj.AddComponent<Camera>();
            camera.backgroundColor = SceneCamera.backgroundColor;
            camera.cameraType = SceneCamera.cameraType;
            camera.depth = SceneCamera.depth + cameraDepthOffset;
            camera.aspect = SceneCamera.aspect;
            camera.fieldOfView = SceneCamera.fieldOfView;
            camera.orthographic = SceneCamera.orthographic;
            camera.orthographicSize = SceneCamera.orthographicSize;
            camera.pixelRect = SceneCamera.pixelRect;
            camera.rect = SceneCamera.rect;
            // Clears to a solid color because this camera draws only the quad, which fills its
            // whole view anyway.
            camera.clearFlags = CameraClearFlags.SolidColor;
            // With a layer name set, the mask holds only that layer's bit, so this camera sees
            // only objects on it; otherwise it keeps its default mask.
            if (!string.IsNullOrEmpty(this.imageEffectLayerName))
            {
                int layer = LayerMask.NameToLayer(imageEffectLayerName);
                camera.cullingMask = (1 << layer);
                camera.gameObject.layer = layer;
            }
            // Left disabled until EnableImageEffect turns it on.
            camera.enabled = false;

            return camera;
        }

        /// <summary>
        /// Unit quad centred on the origin, with UVs from 0 to 1, so the transform scale equals its
        /// size in world units.
        /// </summary>
        private static Mesh CreateQuad()
        {
            Mesh mesh = new Mesh();
            mesh.name = "Quad";
            mesh.vertices = new Vector3[] {
            new Vector3( -0.5f, -0.5f, 0f),
            new Vector3( 0.5f, -0.5f, 0f),
            new Vector3( -0.5f, 0.5f, 0f),
            new Vector3( 0.5f, 0.5f, 0f)
        };
            mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
            mesh.uv = new Vector2[] {
            new Vector2(0, 0),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(1, 1)
        };
            return mesh;
        }

        /// <summary>
        /// Builds a quad child of targetCamera, sized to exactly fill that camera's view at the
        /// midpoint between its near and far planes; returns null when there is no camera.
        /// </summary>
        private static Renderer CreateFullScreenQuadRenderer(Camera targetCamera, Shader _drawTexShader)
        {
            if (targetCamera == null)
            {
                return null;
            }

            //GameObject
            GameObject obj = new GameObject();
            obj.name = "FullScreenQuad";
            obj.transform.parent = targetCamera.transform;
            //渲染器
            var renderer = obj.AddComponent<MeshRenderer>();
            //网格
            var meshFilter = obj.AddComponent<MeshFilter>();
            meshFilter.mesh = CreateQuad();
            if (targetCamera.orthographic)
            {
                // Orthographic view height is twice orthographicSize; for example, size 5 on a
                // 1920x1080 screen gives a 10 by about 17.78 quad.
                obj.transform.localPosition = new Vector3(0, 0, (targetCamera.nearClipPlane + targetCamera.farClipPlane) * 0.5f);
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale =
                    new Vector3(
                        targetCamera.orthographicSize * 2 * (float)Screen.width / Screen.height,
                        targetCamera.orthographicSize * 2,
                        1);
            }
            else
            {
                // Perspective view height at distance z is 2·z·tan(fov/2); for example, near 0.3,
                // far 1000 and fov 60 give z 500.15 and a height of about 577.5, and the width is
                // that height times aspect.
                var z = (targetCamera.nearClipPlane + targetCamera.farClipPlane) * 0.5f;
                var height = z * Mathf.Tan(Mathf.Deg2Rad * targetCamera.fieldOfView * 0.5f) * 2;
                var width = height * targetCamera.aspect;
                obj.transform.localPosition = new Vector3(0, 0, z);
                obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                obj.transform.localScale = new Vector3(width, height, 1);
            }

            //设置网格的层次为特效摄像机剔除的层次 因为特效摄像机会剔除其他层次的物体
            for (int i = 0; i < 32; i++)
            {
                // Takes the lowest layer in the camera's culling mask so the camera sees the quad;
                // with a single-layer mask that is the effect layer.
                int layer = (1 << i);

                if ((targetCamera.cullingMask & layer) > 0)
                {
                    obj.layer = i;
                    break;
                }
            }

            // A material is set up only when a shader is given; the renderer then starts disabled,
            // with shadows and probes off.
            Renderer renderer1 = obj.GetComponent<Renderer>();
            if (renderer1 == null)
            {

            }
            else
            {
                if (_drawTexShader == null)
                {

                }
                else
                {
                    Material mat = new Material(_drawTexShader);
                    renderer1.material = mat;
                    renderer1.receiveShadows = false;
                    renderer1.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    renderer1.useLightProbes = false;
                    renderer1.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
                    renderer1.enabled = false;
                }
            }

            var col = obj.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = false;
            }
            return renderer1;
        }

        /// <summary>
        /// Sized to the screen once, when first needed, with a 24-bit depth buffer.
        /// </summary>
        private RenderTexture CreateRenderTexture()
        {
            int targetScreenWidth = Screen.width;
            int targetScreenHeight = Screen.height;
            RenderTexture _targetTexture = new RenderTexture(targetScreenWidth, targetScreenHeight, 24);

            return _targetTexture;
        }

        /// <summary>
        /// 在SceneCamera之前执行的Camera备在Previouscameras列表,缓存到本地
        /// 在EnableImageEffect中使用
        /// </summary>
        public void PrepareRenderingCameras(bool fourceUpdate)
        {
            //这种情况下先生成一份Camera数组
            if (previousCameras != null && !fourceUpdate)
            { // 已缓存, 且不需要强制刷新
                // Returns early once a list exists, unless a refresh is forced, so cameras added
                // later are missed until it is called with true.
                return;
            }
            if (previousCameras == null)
            {
                previousCameras = new List<Camera>();
            }
            else
            {
                previousCameras.Clear();
            }
            // Keeps cameras at or below the scene camera's depth that draw to the screen, which
            // includes the scene camera itself.
            Camera[] allCameras = GameObject.FindObjectsOfType<Camera>();
            Camera lastClearCamera = null;
            foreach (Camera cam in allCameras)
            {
                if (cam == ImageEffectCamera)
                {
                    continue;
                }
                if (cam.depth <= this.SceneCamera.depth && cam.targetTexture == null)
                {
                    previousCameras.Add(cam);
                    // Tracks the highest-depth camera among those kept that clears with skybox or
                    // color; anything below it would be overdrawn.
                    if (cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.Color)
                    {
                        if (lastClearCamera == null)
                        {
                            lastClearCamera = cam;
                        }
                        else if (lastClearCamera.depth < cam.depth)
                        {
                            lastClearCamera = cam;
                        }
                    }
                }
            }
            // Sorts by ascending depth; cameras with equal depth count as equal, so their relative
            // order is not fixed.
            previousCameras.Sort((Camera x, Camera y) =>
            {
                if (x == y)
                {
                    return 0;
                }
                if (x.depth > y.depth)
                {
                    return 1;
                }
                else if (x.depth == y.depth)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });
            // For example, kept cameras at depths -1 (skybox), 0 (skybox) and 1 (depth only) leave
            // only 0 and 1.
            if (lastClearCamera != null)
            {
                previousCameras.RemoveAll((Camera x) =>
                {
                    return x.depth < lastClearCamera.depth;
                });
            }
        }
        /// <summary>
        /// 启用图像效果
        /// </summary>
        public ImageEffect EnableImageEffect<ImageEffect>() where ImageEffect : MonoBehaviour
        {
            // Uses the cached list if there is one; cameras that already have their own target
            // texture are left alone.
            PrepareRenderingCameras(false);
            if (previousCameras != null)
            {
                foreach (Camera cam in previousCameras)
                {
                    if (cam.targetTexture == null)
                    {
                        cam.targetTexture = this.RenderTarget;
                    }
                }
            }
            // The quad shows RenderTarget, and the effect camera, enabled here, presents it to the
            // screen with the effect applied.
            this.FullScreenQuadRenderer.material.mainTexture = this.RenderTarget;
            if (!this.FullScreenQuadRenderer.enabled)
            {
                FullScreenQuadRenderer.enabled = true;
            }
            if (!ImageEffectCamera.enabled)
            {
                ImageEffectCamera.enabled = true;
            }
            // Turns off an effect of the same type on the scene camera, so it is not applied a
            // second time.
            var oldEffect = this.SceneCamera.GetComponent<ImageEffect>();
            if (oldEffect != null && oldEffect.enabled)
            {
                oldEffect.enabled = false;
            }
            // Reuses the component from an earlier call when one exists, so repeated enables keep
            // its serialized settings.
            var effect = this.ImageEffectCamera.GetComponent<ImageEffect>();
            if (effect == null)
            {
                effect = this.ImageEffectCamera.gameObject.AddComponent<ImageEffect>();
            }
            effect.enabled = true;

            return effect;
        }

        /// <summary>
        /// 禁用图像效果
        /// </summary>
        public void DisableImageEffect<ImageEffect>() where ImageEffect : MonoBehaviour
        {
            // Undoes EnableImageEffect: disables the effect, quad and camera, and sends every
            // listed camera back to the screen.
            var effect = ImageEffectCamera.GetComponent<ImageEffect>();
            if (effect != null)
            {
                effect.enabled = false;
            }
            FullScreenQuadRenderer.enabled = false;
            ImageEffectCamera.enabled = false;
            if (previousCameras != null)
            {
                foreach (Camera cam in previousCameras)
                {
                    cam.targetTexture = null;
                }
            }
        }

        /// <summary>
        /// Reading each lazy property forces the camera, quad and texture to exist now rather than
        /// on the first EnableImageEffect.
        /// </summary>
        public void WarumUp()
        {
            if (this.SceneCamera == null)
            {

            }
            if (this.ImageEffectCamera == null)
            {
            }
            if (this.FullScreenQuadRenderer == null)
            {
            }
            if (this.RenderTarget == null)
            {
            }

            this.FullScreenQuadRenderer.material.mainTexture = this.RenderTarget;
        }


        private void Start()
        {
            // Warms up and caches the camera list only if warmUpOnStart is set; otherwise both
            // happen on the first EnableImageEffect.
            if (this.warmUpOnStart)
            {
                this.WarumUp();
                this.PrepareRenderingCameras(false);
            }
        }

        private void Destroy()
        {
            _renderTarget = null;
        }
    }

}
