/*
 * Modal that shows a title, description and image, then waits for the next button or the back key.
 * Show fills the fields, registers ClickNextButton as the back-key handler, clears the touch guard
 * and then opens the window. ClickNextButton removes that registration and raises onNextClicked.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
    public class AchievedDescriptionWindow : ModalWindow
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private Image _contentImage;

        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does not throw.
        /// </summary>
        public event Action onNextClicked = () => { };

        public void Show(string titleText, string descriptionText, Sprite contentSprite)
        {
            this._titleText.text = titleText;
            this._descriptionText.text = descriptionText;
            this._contentImage.sprite = contentSprite;

            // 戻るキーを設定
            this._backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(
                this.ClickNextButton,
                true
            );

            //TouhGuard,ScreenBlockの角利用停止を解除する
            GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);

            base.Show();
        }

        public void ClickNextButton()
        {
            GameSingleton<BackKeyManager>.Instance.RemoveIfContains(this._backKeySeq);

            this.onNextClicked();
        }

        /// <summary>
        /// Left empty because Show registers the back key itself.
        /// </summary>
        protected override void SetBackKeyAfterOpen()
        {
            // do nothing
        }
    }
}
