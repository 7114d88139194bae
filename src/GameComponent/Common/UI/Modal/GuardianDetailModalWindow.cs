/*
 * Shows a guardian's details in a modal: alliance and guardian names with their ruby texts, the
 * guardian power name and its description, and three textures loaded by id. Show records the
 * models it was given, so the description-area tap can report them back through
 * onDescriptionAreaClicked. That area accepts taps only when the skill has referrer descriptions.
 */
using System;
using TeldaRel;
using Mana.Library.Animation;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
    /// 守護者詳細モーダル
    /// </summary>
    public class GuardianDetailModalWindow : ModalWindow
    {
        /// <summary>
        /// Receives the models passed to the latest Show. Before any Show they are null.
        /// </summary>
        public event Action<GuardianModel, AllianceModel, BattleSkill> onDescriptionAreaClicked = delegate
        {
        };

        [SerializeField]
        private Text _allianceTextRuby;

        [SerializeField]
        private Text _allianceText;

        [SerializeField]
        private Text _guardianNameTextRuby;

        [SerializeField]
        private Text _guardianNameText;

        [SerializeField]
        private Text _guardianPowerNameText;

        [SerializeField]
        private Text _guardianPowerCommentText;

        [SerializeField]
        private RawImage _guardianCharactorImage;

        [SerializeField]
        private RawImage _allianceImage;

        [SerializeField]
        private RawImage _guardianPowerImage;

        [SerializeField]
        private AnimatorHandler _guardianAnimatorHandler;

        [SerializeField]
        private UIGameButton _descriptionAreaButton;

        [SerializeField]
        private Graphic _descriptionAreaGraphic;

        /// <summary>
        /// Kept from Show so OnDescriptionAreaClicked can hand the same models to listeners.
        /// </summary>
        private GuardianModel _guardianModel;

        private AllianceModel _allianceModel;

        private BattleSkill _battleSkill;

        public void Show(GuardianModel guardianModel, AllianceModel allianceModel, BattleSkill battleSkill)
        {
            _guardianModel = guardianModel;
            _allianceModel = allianceModel;
            _battleSkill = battleSkill;
            _allianceTextRuby.text = allianceModel.RubyName;
            _allianceText.text = allianceModel.Name;
            _guardianNameTextRuby.text = guardianModel.SubName;
            _guardianNameText.text = guardianModel.Name;
            _guardianPowerNameText.text = guardianModel.GuardianPowerName;
            _guardianPowerCommentText.text = battleSkill.LinkedDescription;
            // The three textures are loaded by different ids: character art by CharacterId, the
            // alliance emblem by AllianceId, and the guardian power image by the guardian's own
            // ID.
            _guardianCharactorImage.texture = Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId);
            _allianceImage.texture = Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceBig, guardianModel.AllianceId);
            _guardianPowerImage.texture = Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GuardianPower, guardianModel.ID);
            _guardianAnimatorHandler.Play("Open");
            // Resets the base window's scale to full size before opening.
            _windowAnimatorHandler.CachedTransform.localScale = Vector3.one;
            // Disabling both the button and the graphic's raycast target makes the area ignore
            // taps when the skill has no referrer description.
            _descriptionAreaButton.enabled = battleSkill.HasReferrerDescription;
            _descriptionAreaGraphic.raycastTarget = battleSkill.HasReferrerDescription;
            base.Show();
        }

        /// <summary>
        /// 解説参照エリアタップイベントハンドラ
        /// </summary>
        public void OnDescriptionAreaClicked()
        {
            // Passes along whatever the latest Show stored.
            onDescriptionAreaClicked(_guardianModel, _allianceModel, _battleSkill);
        }
    }
}
