/*
 * Feeds a RawImage's texture and a separately held alpha texture to the split-alpha base class.
 * The base texture is read from the RawImage, falling back to the base material's main texture.
 * SetTexture is the way to swap both textures together: it assigns them, then asks the base class
 * to rebuild its pair info and alpha material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
    [AddComponentMenu("UI/Raw Image")]
    [RequireComponent(typeof(RawImage))]
    [ExecuteInEditMode]
    public class UIRawImageSplitAlpha : UIImageSplitAlphaBase
    {
        private RawImage _rawImage;
        /// <summary>
        /// Fetched lazily and cached; RequireComponent makes Unity add a RawImage alongside this
        /// component.
        /// </summary>
        private RawImage RawImage
        {
            get
            {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                return _rawImage;
            }
        }

        [SerializeField]
        private Texture2D _AlphaTexture;

        public override Texture2D baseTexture {
            get {
                if (RawImage.texture != null)
                {
                    if(!(RawImage.texture is Texture2D))
                    {
                        //RawImageのtextureにRenderTextureが入っている場合
                    }
                    // The as cast yields null when the texture is not a Texture2D.
                    return RawImage.texture as Texture2D;
                }
                else if(baseMaterial != null && baseMaterial.mainTexture != null) {
                    return baseMaterial.mainTexture as Texture2D;
                }

                return null;
            }
        }

        /// <summary>
        /// Always false for this component.
        /// </summary>
        public override bool isBaseTexturePacked { get { return false; } }

        public override Texture2D alphaTexture {
            get {
                return _AlphaTexture;
            }
        }

        protected override void SetAlphaTextureFromShared(Texture2D sharedAlphaTexture) {
            _AlphaTexture = sharedAlphaTexture;
        }

        public void SetTexture(Texture2D baseTexture, Texture2D alphaTexture) {
            // Skips all work, including the unref and material update, when both textures are
            // already set.
            if (this.baseTexture == baseTexture && this.alphaTexture == alphaTexture) {
                return;
            }

            UnrefCurrentAlphaTextureOnChange();

            // The previous flag value is restored rather than set to false, so an outer caller's
            // setting survives.
            bool prev = DisableMaterialDirtyCallback;
            DisableMaterialDirtyCallback = true;
            RawImage.texture = baseTexture;
            DisableMaterialDirtyCallback = prev;
            _AlphaTexture = alphaTexture;

            // Runs only after both the RawImage texture and the alpha field hold their new values.
            UpdateBaseAndAlphaTexturePairInfo();
            UpdateAlphaMaterial(true);
        }

        protected override void OnDestroy() {
            _AlphaTexture = null;
            base.OnDestroy();
        }
    }
}
