/*
 * Supplies the base texture, packed flag and alpha texture for split-alpha rendering from the
 * sibling SpriteRenderer's sprite and a serialized alpha sprite. Once a shared alpha texture is
 * set, the serialized sprite is cleared and the shared texture is reported instead.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
    /// <summary>
    /// スプライトレンダラ版の分割レンダリング
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteRendererSplitAlpha : RendererSplitAlpha
    {
        /// <summary>
        /// スプライトレンダラのこのコンポーネントが持つキャッシュ
        /// </summary>
        private SpriteRenderer _spriteRenderer;

        /// <summary>
        /// 透過部分だけのスプライト
        /// </summary>
        [SerializeField]
        private Sprite _AlphaSprite;

        /// <summary>
        /// 共有して使用する、透過部分のテクスチャデータ
        /// </summary>
        [System.NonSerialized]
        private Texture2D _sharedAlphaTexture;

        /// <summary>
        /// このクラスが使うスプライトレンダラのキャッシュを返します
        /// </summary>
        private SpriteRenderer SprirteRenderer
        {
            get
            {
                // Looked up once and cached; RequireComponent keeps a SpriteRenderer on the same
                // GameObject.
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
        }

        /// <summary>
        /// ランタイムNull安全な不透明部分テクスチャを返します
        /// </summary>
        public override Texture2D baseTexture
        {
            get
            {
                // With no sprite assigned this yields null instead of throwing.
                if (SprirteRenderer.sprite != null)
                {
                    return SprirteRenderer.sprite.texture;
                }
                return null;
            }
        }

        /// <summary>
        /// 不透明部分がテクスチャがパックされているかを返します
        /// </summary>
        public override bool isBaseTexturePacked
        {
            get
            {
                if (SprirteRenderer.sprite != null)
                {
                    return SprirteRenderer.sprite.packed;
                }
                return false;
            }
        }

        /// <summary>
        /// 透過部分のテクスチャを返します
        /// </summary>
        public override Texture2D alphaTexture
        {
            get
            {
                // The serialized sprite takes precedence; the shared texture is used only after
                // SetAlphaTextureFromShared has cleared the sprite, or when none was assigned.
                if (_AlphaSprite != null)
                {
                    return _AlphaSprite.texture;
                }
                else
                {
                    return _sharedAlphaTexture;
                }
            }
        }

        /// <summary>
        /// 共有している透過テクスチャから、現在の透過テクスチャをセットします。
        /// </summary>
        /// <param name="pairAlphaTexture">set for alpha texture from share.</param>
        protected override void SetAlphaTextureFromShared(Texture2D pairAlphaTexture)
        {
            _sharedAlphaTexture = pairAlphaTexture;
            // Clearing the sprite makes alphaTexture return the shared texture from now on, null
            // included.
            _AlphaSprite = null;
        }

        protected virtual void OnDestroy()
        {
            // Drops this component's own field first, then runs base.OnDestroy.
            _sharedAlphaTexture = null;
            base.OnDestroy();
        }
    }
}
