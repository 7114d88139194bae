/*
 * Shows a terrain's image and description in the battle log. SourceItem and TargetListItem pass in
 * the card's ImageId, which is loaded as a Terrain texture, together with the description text.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログ地形表示UIを処理する.
    /// </summary>
    public class UILogTerrainCommon : GameBehaviour
    {
        // 地形画像.
        [SerializeField] private RawImage _terrainImage;

        // 地形説明テキスト.
        [SerializeField] private Text _terrainDescriptionText;

        /// <summary>
        /// バトルログ地形情報を表示する.
        /// </summary>
        /// <param name="imageId">画像ID.</param>
        /// <param name="description">地形の説明.</param>
        public void Show(uint imageId, string description)
        {
            _terrainImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(
                Resource.ResourceManager.TextureType.Terrain, imageId);

            _terrainDescriptionText.text = description;
        }
    }
}
