/*
 * Standard battle result modal showing the player's name, optional title, guardian art, alliance
 * image and the guardian's win or lose message. Show fills the fields and registers a back key,
 * then _Show plays the window's In animation. The matching voice plays at the animation's next
 * point, and when the animation ends the back key is registered again and the touch guard is
 * cleared. A tap or back key goes to OnScreenClick, which removes the back key, destroys the
 * result effect and raises onClicked.
 */
using System;
using UnityEngine;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Framework.GameComponent;
using Mana.Resource;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Battle.UI.Result
{
    public class BattleResultModal : ModalWindow
    {
        public event Action onClicked = () => {};

        [SerializeField]
        GameObject _resultEffect;

        [SerializeField]
        UnityEngine.UI.Text _userNameText;

        [SerializeField]
        UnityEngine.UI.Text _userTitleText;

        [SerializeField]
        UnityEngine.UI.Text _guardianMessageText;

        [SerializeField]
        UnityEngine.UI.RawImage _guardianImage;

        [SerializeField]
        UnityEngine.UI.RawImage _allianceImage;

        [SerializeField]
        UnityEngine.UI.RawImage _allianceHighLightImage;

        public void Show(UserProfile userProfile, GuardianModel guardianModel, bool isWin, bool shouldShowTitle )
        {
            _userNameText.text = userProfile.UserProfileModel.UserName;

            _userTitleText.text = shouldShowTitle ? userProfile.CurrentTitleModel.Name : string.Empty;

            _guardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterBig, guardianModel.CharacterId);
            _allianceImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceBig, guardianModel.AllianceId);
            _guardianMessageText.text = isWin ? guardianModel.WinMessage : guardianModel.LoseMessage;

            // The highlight image is optional; when it is assigned, it gets the same AllianceBig
            // texture.
            if (_allianceHighLightImage != null)
            {
                _allianceHighLightImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceBig, guardianModel.AllianceId);
            }

            _backKeySeq = GameSingleton<Mana.GameComponent.Common.UI.BackKey.BackKeyManager>.Instance.SetBaseBackKey(OnScreenClick);

            // isWin picks both the message above and the voice name here; for example, isWin false
            // gives LoseMessage and LoseMessageVoiceName.
            this._Show(guardianModel.AllianceId, isWin ? guardianModel.WinMessageVoiceName : guardianModel.LoseMessageVoiceName);
        }

        /// <summary>
        /// Activates the window, marks it open and plays the In trigger. Without an animator
        /// handler the window still opens, but no voice plays and the after-open steps do not run.
        /// </summary>
        private void _Show(uint allianceId, string voiceName)
        {
            CachedGameObject.SetActive(true);
            IsOpen = true;

            if (_windowAnimatorHandler != null)
            {
                _windowAnimatorHandler.Play(WindowTrigger.In.ToString(), (key) =>
                {
                    GameAudioManager.Instance.PlayVoice(GameAudioManager.BankType.VOICE_Common, voiceName);
                }, () =>
                {
                    this.SetBackKeyAfterOpen();
                    this.SetTouchGuardClearAfterOpen();
                }, false);
            }

            if (!string.IsNullOrEmpty(_openSeName))
            {
                PlayOpenSE();
            }
        }

        protected override void SetBackKeyAfterOpen()
        {
            // Replaces _backKeySeq with the pushed entry, so OnScreenClick removes this one.
            _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnScreenClick);
        }

        public void OnScreenClick()
        {
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            // Unity's null check turns false once the effect is destroyed, so later clicks skip
            // Destroy.
            if (_resultEffect != null)
            {
                Destroy(_resultEffect);
            }
            onClicked();
        }
    }
}
