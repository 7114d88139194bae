/*
 * One selectable guardian card in the deck guardian list. Initialize fills the card from a
 * Guardian and its battle skill, joins the shared ToggleGroup and picks a Selected, UnLocked,
 * Removed or Locked button animation. The toggle's OnValueChanged then plays Select or Remove, and
 * reports a newly selected guardian through the callback given to Initialize. Close hides the card
 * so its owner can reuse it, and PlayOpenAnimation lets the owner chain open animations.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Resource;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Common
{
    public class GuardianItem : GameBehaviour
    {
        #region SerializeField
        [SerializeField]
        private RawImage _guardianImage;
        [SerializeField]
        private Text _guardianPowerNameText;
        [SerializeField]
        private Text _skillText;
        [SerializeField]
        private RawImage _guardianPowerImage;
        [SerializeField]
        private Text _unlockConditionText;
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private Pattern06Button _guardianButton;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        [SerializeField]
        private UIGameButton _descriptionAreaButton;
        [SerializeField]
        private Graphic _descriptionAreaGraphic;
        #endregion

        /// <summary>
        /// The names are sent to the button as animation strings through ToString, so they must
        /// match the animator's states.
        /// </summary>
        private enum _ButtonAnimation
        {
            Pressed,
            Disabled,
            Normal,
            Select,
            Remove,
            Removed,
            Selected,
            Locked,
            UnLocked,
        }

        private enum _ItemAnimation
        {
            Open,
            Close,
        }

        #region Private Field
        private AnimatorHandler _animatorHandler;

        private Guardian _guardian;
        /// <summary>
        /// Supplied by the owner, and invoked only when this card's toggle turns on.
        /// </summary>
        private Action<Guardian> _onGuardianChanged;
        #endregion

        #region Event
        /// <summary>
        /// The no-op default lets OnDescriptionAreaClicked raise the event without a null check.
        /// </summary>
        public event Action<Guardian> onDescriptionAreaClicked = (a) => { };
        #endregion

        private void Awake()
        {
            // Requires an AnimatorHandler on the same GameObject; PlayOpenAnimation uses it.
            _animatorHandler = CachedGameObject.GetComponent<AnimatorHandler>();
        }

        public void Initialize(Guardian guardian, ToggleGroup toggleGroup, bool isSelected, Action<Guardian> onGuardianChanged)
        {
            _guardian = guardian;
            _onGuardianChanged = onGuardianChanged;

            GuardianModel guardianModel = guardian.GuardianModel;
            BattleSkill battleSkill = guardian.Skill;

            _guardianImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterMedium, guardianModel.CharacterId);
            _guardianPowerNameText.text = guardianModel.GuardianPowerName;
            _skillText.text = battleSkill.LinkedDescription;
            _unlockConditionText.text = guardianModel.UnlockedConditionDescription;
            _guardianPowerImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.GuardianPower, guardianModel.ID);
            // Sharing the group means turning this card on turns the other cards off.
            _toggle.group = toggleGroup;
            _toggle.isOn = isSelected;

            _PlayButtonAnimation(isSelected, guardian.IsUsable, guardian.IsWatchedUnlockedAnimation);

            // The description area is both disabled and dropped from raycasts unless the guardian
            // is usable and its skill has a referrer description. Taps on locked cards, or on
            // cards without extra text, therefore do nothing.
            bool enableDescriptionAreaButton = _guardian.IsUsable && battleSkill.HasReferrerDescription;
            _descriptionAreaButton.enabled = enableDescriptionAreaButton;
            _descriptionAreaGraphic.raycastTarget = enableDescriptionAreaButton;
        }

        public void PlayOpenAnimation(Action onNext)
        {
            // onNext is handed to the AnimatorHandler; the owning container uses it to start the
            // next card's animation.
            _animatorHandler.PlayWithNext(_ItemAnimation.Open.ToString(), onNext, () => { });
        }

        public void Close()
        {
            // Alpha is zeroed before the card is deactivated. Inactive cards are the ones the
            // container picks for reuse.
            _canvasGroup.alpha = 0.0f;
            CachedGameObject.SetActive(false);
        }

        private void _PlayButtonAnimation(bool isSelected, bool isUsable, bool isWatchedUnlockedAnimation)
        {
            // Selected takes priority over usability. The selected card's toggle is made
            // non-interactable, so it cannot be clicked off.
            if (isSelected)
            {
                _guardianButton.PlayButtonAnimation(_ButtonAnimation.Selected.ToString());
                _toggle.interactable = false;
            }
            else if (isUsable)
            {
                // If the unlock animation has not yet been watched, UnLocked plays and the toggle
                // becomes interactable only in its end callback. This method never changes
                // IsWatchedUnlockedAnimation.
                if (!isWatchedUnlockedAnimation)
                {
                    _guardianButton.PlayButtonAnimation(_ButtonAnimation.UnLocked.ToString(), endCallback: () =>
                    {
                        _toggle.interactable = true;
                    });
                }
                else
                {
                    _toggle.interactable = true;
                    _guardianButton.PlayButtonAnimation(_ButtonAnimation.Removed.ToString());
                }
            }
            else
            {
                // A locked guardian's toggle cannot be used at all.
                _guardianButton.PlayButtonAnimation(_ButtonAnimation.Locked.ToString());
                _toggle.interactable = false;
            }
        }

        #region UGUI Event
        public void OnValueChanged(bool a)
        {
            // The bool argument is ignored; the state is read back from the toggle.
            bool isOn = _toggle.isOn;

            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1");

            // Turning off plays Remove and makes the toggle clickable again. Turning on plays
            // Select, locks the toggle and reports the guardian.
            if (!isOn)
            {
                _guardianButton.PlayButtonAnimation(_ButtonAnimation.Remove.ToString());
                _toggle.interactable = true;
            }
            else
            {
                _guardianButton.PlayButtonAnimation(_ButtonAnimation.Select.ToString());
                _toggle.interactable = false;
                _onGuardianChanged(_guardian);
            }
        }

        public void OnDescriptionAreaClicked()
        {
            onDescriptionAreaClicked(_guardian);
        }
        #endregion
    }
}
