/*
 * A single game-wide packer for field-card images, each keyed by a uint image id. Every member
 * delegates to one ManaTexturePacker built in OnCreated, which keeps a colour atlas and a separate
 * alpha atlas. The packed result is applied to a RawImage by SetPackedTexture, so OnCreated must
 * have run before any other member is used.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Field
{
    /// <summary>
    /// フィールドカード用のパッカー
    /// </summary>
    public class FieldCardPacker : GameSingleton<FieldCardPacker>
    {
        /// <summary>
        /// Atlas size, per-image texture size and alpha-map size, passed to
        /// ManaTexturePacker.Initialize for the field-card texture type.
        /// </summary>
        private const int _ATLAS_SIZE = 1024;
        private const int _TEXTURE_SIZE = 128;
        private const int _ALPHA_TEXTURE_SIZE = 64;

        private ManaTexturePacker _packer;

        /// <summary>
        /// パックした画像素材
        /// </summary>
        public Texture2D PackedCompressedTexture { get { return _packer.PackedCompressedTexture; } }

        /// <summary>
        /// パックしたアルファマップ
        /// </summary>
        public Texture2D PackedCompressedAlphaTexture { get { return _packer.PackedCompressedAlphaTexture; } }

        protected override void OnCreated()
        {
            base.OnCreated();
            _packer = new ManaTexturePacker();
            _packer.Initialize(_ATLAS_SIZE, _TEXTURE_SIZE, _ALPHA_TEXTURE_SIZE, ResourceManager.TextureType.FieldCard);
        }

        /// <summary>
        /// テクスチャを登録する
        /// </summary>
        public void AddTexture(uint imageId)
        {
            _packer.AddTexture(imageId);
        }

        /// <summary>
        /// 複数テクスチャの一括登録
        /// </summary>
        public void AddTextures(List<uint> imageIdList)
        {
            // Duplicates are removed before the ids reach the packer, so [5, 5, 7] is sent as [5,
            // 7]. Distinct().ToList() builds a new list, which leaves the caller's list unchanged.
            imageIdList = imageIdList.Distinct().ToList();
            _packer.AddTextures(imageIdList);
        }

        /// <summary>
        /// パック済みの画像か
        /// </summary>
        public bool HasPackedTexture(uint imageId)
        {
            return _packer.HasPackedTexture(imageId);
        }

        /// <summary>
        /// RawImage にパック済みのテクスチャで且つ、UVRectで切り抜いた画像を貼る
        /// </summary>
        public void SetPackedTexture(RawImage rawImage, uint imageId)
        {
            _packer.SetPackedTexture(rawImage, imageId, true);
        }
    }
}
