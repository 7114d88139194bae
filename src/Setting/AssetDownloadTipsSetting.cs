/*
 * Loads a single tips asset from Resources on first access. While the game is playing, enabling
 * the asset registers each tip's sprite texture with its alpha texture in SharedAlphaTexture, and
 * disabling it releases those alpha textures. The flag keeps the two steps paired, so neither runs
 * twice in a row.
 */
using System.Collections.Generic;
using Mana.GameComponent.Common;
using UnityEngine;

namespace Mana.Setting
{
    public class AssetDownloadTipsSetting : ScriptableObject
    {
        private static readonly string _assetFilename = "AssetDownloadTipsSetting";

        private static AssetDownloadTipsSetting _instance;

        [SerializeField]
        private List<Tips> _tipsList = new List<Tips>();

        public List<Tips> TipsList
        {
            get { return _tipsList; }
        }

        public static AssetDownloadTipsSetting Instance
        {
            // The asset is loaded from Resources path Settings/AssetDownloadTipsSetting; if that
            // load returns null, nothing is cached and the next access tries again.
            get { return _instance ?? (_instance = LoadSettings()); }
        }

        private static AssetDownloadTipsSetting LoadSettings()
        {
            return Resources.Load<AssetDownloadTipsSetting>(string.Format("Settings/{0}", _assetFilename));
        }

        // ロード時のアルファテクスチャ参照カウント加算処理
        private bool isInitializedAlphaTexture;

        private void OnEnable()
        {
            if (Application.isPlaying && !isInitializedAlphaTexture)
            {
                foreach (var tip in TipsList)
                {
                    // Tips missing either sprite are skipped, both here and on disable, so the
                    // references added and removed match as long as the list does not change in
                    // between.
                    if (tip.Sprite != null && tip.AlphaSprite != null)
                    {
                        SharedAlphaTexture.UpdateSharedAlphaTexture(tip.Sprite.texture, tip.AlphaSprite.texture);
                    }
                }

                isInitializedAlphaTexture = true;
            }
        }

        private void OnDisable()
        {
            if (Application.isPlaying && isInitializedAlphaTexture)
            {
                foreach (var tip in TipsList)
                {
                    if (tip.Sprite != null && tip.AlphaSprite != null && tip.Sprite != null && tip.AlphaSprite != null)
                    {
                        SharedAlphaTexture.UnrefSharedAlphaTexture(tip.AlphaSprite.texture);
                    }
                }

                isInitializedAlphaTexture = false;
            }
        }
    }
}
