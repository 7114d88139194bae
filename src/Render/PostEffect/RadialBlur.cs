/*
 * Applies a radial blur in OnRenderImage by feeding its own last output back in. A screen-sized
 * buffer is seeded with the source frame on the first blurred frame. After that, each frame draws
 * the source through the blur material into that buffer, with the buffer bound as _BlurTex, and
 * copies the result to the destination. Material and buffer are created in Initialize (called from
 * OnEnable) and released in Dispose (called from OnDestroy).
 */
using UnityEngine;
using System;

namespace Mana.Render.PostEffect
{
    /// <summary>
    /// 径向模糊
    /// </summary>
    public class RadialBlur : MonoBehaviour, IDisposable
    {
        [SerializeField]
        public bool IsBlurEnable;

        [Range(0.5f, 1.5f)]
        [SerializeField]
        public float BlurScale;
        [Range(0, 2)]
        [SerializeField]
        public float BlurWhiteOut;

        [SerializeField]
        public Texture BlurMask;

        [SerializeField]
        public Vector2 BlurCenter;

        /// <summary>
        /// Whether the previous frame was blurred; false forces the buffer to be reseeded from the
        /// source on the next blurred frame.
        /// </summary>
        private bool isBlurEnablePrev;

        private Material radialBlurMaterial;

        private RenderTexture radialBlurBuffer;

        private RadialBlur()
        {
            this.IsInitialized = false;
            this.IsBlurEnable = false;
            this.BlurMask = null;
            this.isBlurEnablePrev = false;
            this.radialBlurMaterial = null;
            this.radialBlurBuffer = null;
        }

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            isBlurEnablePrev = false;
            radialBlurMaterial = new Material((Shader.Find("Mana/PostEffect/RadialBlur")));
            // Screen-sized, with no depth buffer; the size is fixed until Dispose and Initialize
            // run again.
            radialBlurBuffer = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
            radialBlurBuffer.Create();
            radialBlurBuffer.DiscardContents(true, true);
            IsInitialized = true;
        }

        public void Dispose()
        {
            isBlurEnablePrev = false;
            if (radialBlurMaterial)
            {
                UnityEngine.Object.Destroy(radialBlurMaterial);
                radialBlurMaterial = null;
            }
            if (radialBlurBuffer)
            {
                radialBlurBuffer.Release();
                radialBlurBuffer = null;
            }
            IsInitialized = false;
        }

        private void OnEnable()
        {
            if (!this.IsInitialized)
            {
                this.Initialize();
            }
            // Re-enabling always reseeds, so no stale frame from before the disable is blended in.
            isBlurEnablePrev = false;
        }

        private void OnDestroy()
        {
            this.Dispose();
        }

        private void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            // When not initialized or switched off, the frame passes through unchanged and the
            // history is marked stale.
            if (!this.IsInitialized || !IsBlurEnable)
            {
                UnityEngine.Graphics.Blit(src, dest);
                isBlurEnablePrev = false;
                return;
            }
            if (!isBlurEnablePrev)
            {
                radialBlurBuffer.DiscardContents();
                UnityEngine.Graphics.Blit(src, radialBlurBuffer);
            }
            isBlurEnablePrev = true;
            // The buffer is both the history input and the blit target, so each frame blends with
            // the blurred result of the frame before.
            radialBlurMaterial.SetTexture("_BlurTex", radialBlurBuffer);
            radialBlurMaterial.SetTexture("_MaskTex", this.BlurMask);
            radialBlurMaterial.SetFloat("_BlurScale", this.BlurScale);
            radialBlurMaterial.SetFloat("_BlurWhiteOut", this.BlurWhiteOut);
            radialBlurMaterial.SetVector("_BlurCenter", new Vector4(BlurCenter.x, BlurCenter.y, 0, 0));
            // Tells Unity that keeping the buffer's earlier contents is intended, since the blur
            // reads them back.
            radialBlurBuffer.MarkRestoreExpected();
            UnityEngine.Graphics.Blit(src, radialBlurBuffer, radialBlurMaterial);
            UnityEngine.Graphics.Blit(radialBlurBuffer, dest);
        }
    }
}
