/*
 * Shows a guardian power's image and description text in the battle log detail view. The image is
 * loaded as a GuardianPower texture keyed by the guardian ID, and SourceItem spawns this panel for
 * guardian power sources.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログ守護神パワー表示UIを処理する.
    /// </summary>
    public class UILogGuardianPowerCommon : GameBehaviour
    {
        // 守護神パワー画像.
        [SerializeField] private RawImage _guardianPowerImage;

        // 守護神パワー説明テキスト.
        [SerializeField] private Text _guardianPowerDescriptionText;

        /// <summary>
        /// バトルログ守護神パワー情報を表示する.
        /// </summary>
        /// <param name="guardianId">守護神ID.</param>
        /// <param name="description">守護神スキルの説明.</param>
        public void Show(uint guardianId, string description)
        {
            _guardianPowerImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(
                Resource.ResourceManager.TextureType.GuardianPower, guardianId);

            _guardianPowerDescriptionText.text = description;
        }
    }
}
