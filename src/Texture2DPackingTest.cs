/*
 * Checks packing several card textures into one atlas. Start runs only the small-card path. A
 * coroutine takes non-terrain, non-golden card image ids from a mock repository and sets up a 512
 * atlas with 128 tiles. It binds the packed color and alpha textures to the target images, then
 * adds two batches of ids at half-second intervals. Finally it assigns each raw image its packed
 * texture. Two other methods pack up to 37 field-card images, one with FieldCardPacker and one
 * with ManaTexturePacker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Mana.Resource;
using Mana.Model.Card;
using Mana.Repository;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Common.UI;

using UnityEngine;
using UnityEngine.UI;

namespace Mana
{
    /// <summary>
    /// 画像一枚化の動作確認
    /// </summary>
    public class Texture2DPackingTest : MonoBehaviour
    {
        /// <summary>
        /// Raw image i is paired with image id i in every path, so this array must not be longer
        /// than the id list in use.
        /// </summary>
        [SerializeField] private RawImage[] _rawImages;
        [SerializeField] private RawImage _targetRawImage;
        [SerializeField] private RawImage _targetRawImageAlpha;

        private void Start()
        {
            _PackSmallCardWithManaTexturePacker();
        }

        private void _PackWithFieldCardPacker()
        {
            TimeManager.CreateInstance();

            FieldCardPacker.CreateInstance();
            var fieldCardPacker = FieldCardPacker.Instance;
            // Maker情報作成
            var repo = new MockCardInfoRepository();
            // Keeps cards that are neither terrain nor golden and takes at most 37 image ids, in
            // repository order.
            var imageIdList =
                repo.CreateAll()
                    .Where(a => !a.IsTerrain() && a.IsGolden == false)
                    .Select(a => a.ImageId)
                    .Take(37)
                    .ToArray();

            // テスト用大きい画像を読ませておく
            ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.FieldCard, imageIdList[0]);

            fieldCardPacker.AddTextures(imageIdList.ToList());
            for (int i = 0; i < _rawImages.Length; i++)
            {
                fieldCardPacker.SetPackedTexture(_rawImages[i], imageIdList[i]);
            }
            // The packed result is exposed as separate color and alpha textures, shown on two
            // target images.
            _targetRawImage.texture = fieldCardPacker.PackedCompressedTexture;
            _targetRawImageAlpha.texture = fieldCardPacker.PackedCompressedAlphaTexture;
        }

        private void _PackFieldCardWithManaTexturePacker()
        {
            TimeManager.CreateInstance();

            // Initialize gets 2048, 128 and 64 here versus 512, 128 and 4 in _Pack, where the
            // three are named atlas, texture and alpha-texture size.
            var texturePacker = new ManaTexturePacker();
            // Maker情報作成
            texturePacker.Initialize(2048, 128, 64, ResourceManager.TextureType.FieldCard);
            var repo = new MockCardInfoRepository();
            var imageIdList =
                repo.CreateAll()
                    .Where(a => !a.IsTerrain() && a.IsGolden == false)
                    .Select(a => a.ImageId)
                    .Take(37)
                    .ToArray();

            // テスト用大きい画像を読ませておく
            ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.FieldCard, imageIdList[0]);
            for (int i = 0; i < imageIdList.Count(); i++)
            {
                texturePacker.AddTexture(imageIdList[i]);
            }
            for (int i = 0; i < _rawImages.Length; i++)
            {
                texturePacker.SetPackedTexture(_rawImages[i], imageIdList[i], true);
            }
            _targetRawImage.texture = texturePacker.PackedCompressedTexture;
            _targetRawImageAlpha.texture = texturePacker.PackedCompressedAlphaTexture;
        }
        private void _PackSmallCardWithManaTexturePacker()
        {
            TimeManager.CreateInstance();
            // Packing runs as a coroutine so that textures are added across frames instead of all
            // in one.
            StartCoroutine(_Pack());
        }

        private IEnumerator _Pack()
        {
            // Maker情報作成
            var cardInfoRepository = new MockCardInfoRepository();
            var imageIdList =
                cardInfoRepository.CreateAll()
                    .Where(a => !a.IsTerrain() && a.IsGolden == false)
                    .Select(a => a.ImageId)
                    .Take(16)
                    .ToList();
            // Second batch: up to four ids that follow the first sixteen in the same filtered
            // sequence.
            var imageIdList2 =
                cardInfoRepository.CreateAll()
                    .Where(a => !a.IsTerrain() && a.IsGolden == false)
                    .Select(a => a.ImageId)
                    .Skip(16)
                    .Take(4)
                    .ToList();

            // テスト用大きい画像を読ませておく
            ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CardSmall, imageIdList[0]);

            var packer = new ManaTexturePacker();

            // With these sizes, 512 / 128 = 4, so the atlas side spans four texture widths.
            int atlasSize = 512;
            int textureSize = 128;
            int alphaTextureSize = 4;
            packer.Initialize(atlasSize, textureSize, alphaTextureSize,
                              ResourceManager.TextureType.CardSmall);

            // Bound before any AddTexture call, so the target images hold the packer's textures
            // for the whole coroutine.
            _targetRawImage.texture = packer.PackedCompressedTexture;
            _targetRawImageAlpha.texture = packer.PackedCompressedAlphaTexture;

            for (int i = 0; i < imageIdList.Count; i++)
            {
                float beginTime = Time.realtimeSinceStartup;

                packer.AddTexture(imageIdList[i]);

                // Each add is followed by a half-second wait, so sixteen adds take about eight
                // seconds.
                yield return new WaitForSeconds(0.5f);
            }
            // Adds the first id a second time, between the two batches.
            packer.AddTexture(imageIdList[0]);

            for (int i = 0; i < imageIdList2.Count; i++)
            {
                float beginTime = Time.realtimeSinceStartup;

                packer.AddTexture(imageIdList2[i]);

                yield return new WaitForSeconds(0.5f);
            }

            for (int i = 0; i < _rawImages.Count(); i++)
            {
                // Raw images are matched only to ids from the first batch, with false as the third
                // argument, while the field-card path passes true.
                packer.SetPackedTexture(_rawImages[i], imageIdList[i], false);
            }
        }
    }
}
