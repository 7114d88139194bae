/*
 * Shows a guardian portrait and life value in the battle log. Show loads the small character
 * texture, then writes the life text, coloured by a gradient sampled at life divided by maxLife.
 * It then picks one of three colour pairs for the life image and its BlendColor: normal at full
 * life, dying when FieldGuardian.IsDying says so, and damaged otherwise.
 */
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログ守護神表示UIを処理する.
    /// </summary>
    public class UILogGuardianCommon : GameBehaviour
    {
        // 守護神画像.
        [SerializeField] private RawImage _guardianImage;

        // 守護神体力テキスト.
        [SerializeField] private Text _guardianLifeText;

        // 守護神体力画像と合成色クラス.
        [SerializeField] private Image _lifeImage;
        /// <summary>
        /// Always set together with _lifeImage through _UpdateLifeColor, so the image and the blend
        /// colour reflect the same life state.
        /// </summary>
        [SerializeField] private BlendColor _lifeBlendColor;

        // 守護神通常時体力画像の色.
        [SerializeField]
        private Color _normalLifeImageColor = new Color(98.0f / 255.0f, 231.0f / 255.0f, 1.0f);

        // 守護神通常時体力合成色.
        [SerializeField]
        private Color _normalLifeBlendColor = new Color(98.0f / 255.0f, 231.0f / 255.0f, 1.0f);

        // 守護ダメージ時体力画像の色.
        [SerializeField]
        private Color _damagedLifeImageColor = new Color(1.0f, 182.0f / 255.0f, 0.0f);

        // 守護神ダメージ時体力合成色.
        [SerializeField]
        private Color _damagedLifeBlendColor = new Color(1.0f, 214.0f / 255.0f, 88.0f / 255.0f);

        // 守護神瀕死時体力画像の色.
        [SerializeField] private Color _dyingLifeImageColor = Color.red;

        // 守護神瀕死時体力合成色.
        [SerializeField] private Color _dyingLifeBlendColor = Color.red;

        // 守護神体力テキストグラデーション.
        [SerializeField] private Gradient _lifeTextGradient;

        /// <summary>
        /// バトルログ守護神情報を表示する.
        /// </summary>
        /// <param name="characterId">キャラクターID.</param>
        /// <param name="life">体力.</param>
        /// <param name="maxLife">最大体力.</param>
        public void Show(uint characterId, uint life, int maxLife)
        {
            _guardianImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(
                Resource.ResourceManager.TextureType.CharacterSmall, characterId);

            _guardianLifeText.text = life.ToString();
            // Life is cast to float before dividing so that this is not integer division: life 15
            // of maxLife 20 gives 0.75 rather than 0.
            float alpha = (float)life * 1.0f / maxLife;
            _guardianLifeText.color = _lifeTextGradient.Evaluate(alpha);

            // Full life is checked first, so IsDying is only consulted once life differs from
            // maxLife.
            if (life == maxLife)
            {
                // 最大体力の場合.
                _UpdateLifeColor(_normalLifeImageColor, _normalLifeBlendColor);
            }
            else if (FieldGuardian.IsDying(life, maxLife))
            {
                // 最大体力ではなく、改変されたが、半分以下の場合.
                _UpdateLifeColor(_dyingLifeImageColor, _dyingLifeBlendColor);
            }
            else
            {
                // 最大体力ではなく、改変されたが、半分以上の場合.
                _UpdateLifeColor(_damagedLifeImageColor, _damagedLifeBlendColor);
            }
        }

        /// <summary>
        /// 体力の色を更新する.
        /// </summary>
        /// <param name="lifeImageColor">守護神体力画像の色.</param>
        /// <param name="lifeBlendColor">守護神体力合成色.</param>
        private void _UpdateLifeColor(Color lifeImageColor, Color lifeBlendColor)
        {
            _lifeImage.color = lifeImageColor;
            _lifeBlendColor.color = lifeBlendColor;
        }
    }
}
