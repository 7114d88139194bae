/*
 * Fills a confirmation window with an SNS type, a numeric user id, a name and a message, keeps the
 * ok and cancel callbacks, and opens. Either click hides the window first and only then runs its
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// Confirms the player that an SNS account leads to (its SNS, player id, name and a note) before migrating
    /// it here.
    /// </summary>
    public class DeviceMigrateSNSConfirmWindow : ModalWindow
    {
        [SerializeField]
        private Text _snsTypeText;
        [SerializeField]
        private Text _userIdText;
        [SerializeField]
        private Text _userNameText;
        [SerializeField]
        private Text _messageText;

        private Action _okAction = () => { };
        private Action _cancelAction = () => { };

        public void Show(string snsType, long userId, string userName, string message, Action okAction, Action cancelAction)
        {
            _SetText(_snsTypeText, snsType);
            _SetText(_userIdText, userId.ToString());
            _SetText(_userNameText, userName);
            _SetText(_messageText, message);
            // A null callback becomes an empty action, so that click just closes the window; each
            // Show replaces the previous pair of callbacks.
            _okAction = okAction ?? (() => { });
            _cancelAction = cancelAction ?? (() => { });
            Show();
        }

        public void OnClickOk()
        {
            Hide();
            _okAction();
        }

        public void OnClickCancel()
        {
            Hide();
            _cancelAction();
        }

        private static void _SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }
    }
}
