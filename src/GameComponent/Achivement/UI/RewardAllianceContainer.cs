/*
 * Shows one alliance as a reward. The icon texture is loaded through ResourceManager by alliance
 * ID, the letter sprite comes from the serialized resource store under the same ID, and the name
 * text is the ruby name. The canvas group and animator handler are exposed so callers can drive
 * fading and animation.
 */
namespace Mana.GameComponent.Achivement.UI
{
    using Library.Animation;
    using Mana.GameComponent.Common;
    using Mana.Model.MasterData;
    using Mana.Resource;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 報酬の陣営の描画
    /// </summary>
    public class RewardAllianceContainer : GameBehaviour
    {
        [SerializeField]
        private ResourceStore _resourceStore;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private RawImage _allianceIconImage;

        [SerializeField]
        private Image _allianceLetterImage;

        [SerializeField]
        private Text _allianceNameText;

        [SerializeField]
        private AnimatorHandler _animatorHandler;

        /// <summary>初期化済みか</summary>
        private bool _isInitialized = false;

        /// <summary>アニメーターオブジェクト</summary>
        public AnimatorHandler AnimatorHandler { get { return _animatorHandler; } }

        /// <summary>管理のルートになるキャンバスグループ</summary>
        public CanvasGroup CanvasGroup { get { return _canvasGroup; } }

        public void UpdateByAlliance(AllianceModel allianceModel)
        {
            // The store is initialized lazily, on the first update only, so GetResource below
            // always runs on an initialized store and later calls skip this step.
            if (!_isInitialized)
            {
                _resourceStore.Initialize();
                _isInitialized = true;
            }

            // 陣営画像
            _allianceIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(
                ResourceManager.TextureType.AllianceMedium, allianceModel.ID);
            // 陣営文字
            _allianceLetterImage.sprite = _resourceStore.GetResource(allianceModel.ID).Sprite;
            // 陣営名
            _allianceNameText.text = allianceModel.RubyName;
        }
    }
}
