using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// The code migration window: publish this device's code (player id and passphrase) for another device, or
    /// enter the code of the old device to move its player here. The entered id must be a positive number and the
    /// passphrase not empty; otherwise the input is refused and nothing is sent.
    /// </summary>
    public class DeviceMigrateModalWindow : ModalWindow
    {
        [SerializeField]
        private InputField _playerIdInputField;
        [SerializeField]
        private InputField _passPhraseInputField;
        [SerializeField]
        private UIGameButton _codePublishButton;
        [SerializeField]
        private UIGameButton _inputConfirmButton;
        [SerializeField]
        private UIGameButton _attentionButton;
        [SerializeField]
        private UIGameButton _closeButton;

        public event Action onClickCodePublish = () => { };
        public event Action<int, string> onClickInputConfirm = (playerId, passPhrase) => { };
        public event Action onClickViewAttention = () => { };

        public override void Initialize()
        {
            if (_codePublishButton != null)
            {
                _codePublishButton.onClick.AddListener(OnClickCodePublish);
            }
            if (_inputConfirmButton != null)
            {
                _inputConfirmButton.onClick.AddListener(() => OnClickInputConfirm());
            }
            if (_attentionButton != null)
            {
                _attentionButton.onClick.AddListener(OnClickViewAttention);
            }
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(Hide);
            }
            base.Initialize();
        }

        public override void Show()
        {
            _SetText(_playerIdInputField, string.Empty);
            _SetText(_passPhraseInputField, string.Empty);
            base.Show();
        }

        public void OnClickCodePublish()
        {
            onClickCodePublish();
        }

        /// <summary>
        /// Sends the entered code on; false when the id is not a positive number or the passphrase is empty.
        /// </summary>
        public bool OnClickInputConfirm()
        {
            int playerId;
            string passPhrase = _passPhraseInputField != null ? _passPhraseInputField.text.Trim() : string.Empty;
            if (_playerIdInputField == null || !int.TryParse(_playerIdInputField.text.Trim(), out playerId) || playerId <= 0 || passPhrase.Length == 0)
            {
                return false;
            }
            onClickInputConfirm(playerId, passPhrase);
            return true;
        }

        public void OnClickViewAttention()
        {
            onClickViewAttention();
        }

        private static void _SetText(InputField field, string text)
        {
            if (field != null)
            {
                field.text = text;
            }
        }
    }
}
