using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// The first window of the device migration: migrate by code (player id and passphrase), by an SNS account,
    /// or cancel. The window stays open under the windows it leads to; cancel closes it.
    /// </summary>
    public class DeviceMigrateSelectModalWindow : ModalWindow
    {
        [SerializeField]
        private UIGameButton _codeButton;
        [SerializeField]
        private UIGameButton _snsButton;
        [SerializeField]
        private UIGameButton _cancelButton;

        public event Action onClickCode = () => { };
        public event Action onClickSNS = () => { };
        public event Action onClickCancel = () => { };

        public override void Initialize()
        {
            if (_codeButton != null)
            {
                _codeButton.onClick.AddListener(OnClickCode);
            }
            if (_snsButton != null)
            {
                _snsButton.onClick.AddListener(OnClickSNS);
            }
            if (_cancelButton != null)
            {
                _cancelButton.onClick.AddListener(OnClickCancel);
            }
            base.Initialize();
        }

        public void OnClickCode()
        {
            onClickCode();
        }

        public void OnClickSNS()
        {
            onClickSNS();
        }

        public void OnClickCancel()
        {
            Hide();
            onClickCancel();
        }
    }
}
