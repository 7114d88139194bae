/*
 * Renders one selectable guardian card. Show fills the names, skill description and textures for a
 * guardian, then plays an entry animation chosen by the caller. SwitchBackground swaps between an
 * off and an on background and locks the button while it is on. OnGuardianSelected reports a click
 * to the owning list through the onGuardianSelected event. Initialize must run before Show, since
 * Show relies on the animator handlers and resource store that Initialize prepares.
 */
namespace Mana.GameComponent.Arena.UI.GuardianSelect
{
    using Mana.GameComponent.Common.UI.UGUICustom;
    using Mana.Library.Animation;
    using Mana.Model.Battle.Skill;
    using Mana.Model.MasterData;
    using Mana.Resource;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class GuardianSelectButtonContainer : GameBehaviour
    {
        #region Attribute

        [SerializeField]
        private RawImage _allianceImage;

        [SerializeField]
        private Image _allianceLetterImage;

        [SerializeField]
        private Mana.GameComponent.Common.ResourceStore _allianceNameResourceStore;

        [SerializeField]
        private Text _guardianNameText;

        [SerializeField]
        private Text _guardianNameRubyText;

        [SerializeField]
        private Text _guardianPowerNameText;

        [SerializeField]
        private Text _guardianPowerDetailText;

        [SerializeField]
        private RawImage _guardianPowerImage;

        [SerializeField]
        private RawImage _guardianImage;

        [SerializeField]
        private GameObject _backgroundOffGameObject;

        [SerializeField]
        private GameObject _backgroundOnGameObject;

        [SerializeField]
        private UIGameButton _uiGameButton;

        /// <summary>
        /// Taken from this object in Initialize; the next handler comes from the on-background
        /// object, which has its own animations.
        /// </summary>
        private AnimatorHandler _animatorHandler;

        private AnimatorHandler _backgroundOnAnimatorHandler;

        #endregion


        #region Property

        /// <summary>
        /// Holds the guardian last passed to Show, so a listener can read which guardian this
        /// button stands for.
        /// </summary>
        public GuardianModel GuardianModel { get; private set; }

        public event Action<GuardianSelectButtonContainer> onGuardianSelected = a => {};

        #endregion


        #region Public Method

        public void Initialize()
        {
            _allianceNameResourceStore.Initialize();

            _animatorHandler = GetComponent<AnimatorHandler>();
            _backgroundOnAnimatorHandler = _backgroundOnGameObject.GetComponent<AnimatorHandler>();
        }

        public void Show(GuardianModel guardianModel, BattleSkill skill, string animationName)
        {
            CachedGameObject.SetActive(true);

            GuardianModel = guardianModel;

            _guardianNameText.text = guardianModel.Name;
            _guardianNameRubyText.text = guardianModel.SubName;
            _guardianPowerDetailText.text = skill.Description;
            _guardianPowerNameText.text = guardianModel.GuardianPowerName;
            // The alliance and character textures are looked up by the guardian's alliance and
            // character IDs, and the power image by the guardian's own ID.
            _allianceImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceMedium, guardianModel.AllianceId);
            _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId);
            _guardianPowerImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GuardianPower, guardianModel.ID);
            _allianceLetterImage.sprite = _allianceNameResourceStore.GetResource(guardianModel.AllianceId).Sprite;

            // Every Show starts unselected and without animation, whatever state an earlier use
            // left behind.
            SwitchBackground(false, false);

            _animatorHandler.Play(animationName);
        }

        public void Close()
        {
            _animatorHandler.Play("Close");
        }

        public void SwitchBackground(bool isOn, bool withAnimation = false)
        {
            if (withAnimation)
            {
                if (isOn)
                {
                    // Turning on activates the object before playing Selected1, since an inactive
                    // object would not animate.
                    _backgroundOnGameObject.SetActive(isOn);
                    _backgroundOnAnimatorHandler.Play("Selected1");
                }
                else
                {
                    // Turning off plays Close first and hides the on background only in its
                    // callback, so the close animation stays visible until it ends.
                    _backgroundOnAnimatorHandler.Play("Close", () =>
                    {
                        _backgroundOnGameObject.SetActive(isOn);
                    });
                }
            }
            else
            {
                _backgroundOnGameObject.SetActive(isOn);
            }
            // A selected card stays non-interactable, so clicking the guardian that is already
            // selected cannot raise onGuardianSelected again. The off background switches at once
            // in both the animated and the instant case.
            _uiGameButton.interactable = !isOn;
            _backgroundOffGameObject.SetActive(!isOn);
        }

        public void OnGuardianSelected()
        {
            onGuardianSelected(this);
        }

        #endregion
    }
}
