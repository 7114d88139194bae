/*
 * Shows a player id and passphrase in two texts and keeps them, so that three buttons can hand the
 * kept strings to listeners: one for copying the id, one for copying the passphrase, one for
 * sending both. Initialize wires each assigned button to its handler before the base setup runs.
 * Show(string, string) stores the values before opening, so each handler reports what the window
 * last showed, and null before any Show.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// Shows this device's migration code (player id and passphrase), with buttons to copy each and to send
    /// both by mail.
    /// </summary>
    public class CodePublishModalWindow : ModalWindow
    {
        [SerializeField]
        private Text _playerIdText;
        [SerializeField]
        private Text _passPhraseText;
        [SerializeField]
        private UIGameButton _copyPlayerIdButton;
        [SerializeField]
        private UIGameButton _copyPassPhraseButton;
        [SerializeField]
        private UIGameButton _sendMailButton;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nobody has subscribed.
        /// </summary>
        public event Action<string> onClickCopyPlayerID = text => { };
        public event Action<string> onClickCopyPassPhrase = text => { };
        public event Action<string, string> onClickSendMail = (playerId, passPhrase) => { };

        public string PlayerIdText { get; private set; }

        public string PassPhrase { get; private set; }

        public override void Initialize()
        {
            if (_copyPlayerIdButton != null)
            {
                _copyPlayerIdButton.onClick.AddListener(OnClickCopyPlayerID);
            }
            if (_copyPassPhraseButton != null)
            {
                _copyPassPhraseButton.onClick.AddListener(OnClickCopyPassPhrase);
            }
            if (_sendMailButton != null)
            {
                _sendMailButton.onClick.AddListener(OnClickSendMail);
            }
            base.Initialize();
        }

        /// <summary>
        /// The properties are set before the texts and kept even when a Text field is unassigned,
        /// so the copy and mail handlers still get the values.
        /// </summary>
        public void Show(string playerIdText, string passPhrase)
        {
            PlayerIdText = playerIdText;
            PassPhrase = passPhrase;
            if (_playerIdText != null)
            {
                _playerIdText.text = playerIdText;
            }
            if (_passPhraseText != null)
            {
                _passPhraseText.text = passPhrase;
            }
            Show();
        }

        public void OnClickCopyPlayerID()
        {
            onClickCopyPlayerID(PlayerIdText);
        }

        public void OnClickCopyPassPhrase()
        {
            onClickCopyPassPhrase(PassPhrase);
        }

        public void OnClickSendMail()
        {
            onClickSendMail(PlayerIdText, PassPhrase);
        }
    }
}
