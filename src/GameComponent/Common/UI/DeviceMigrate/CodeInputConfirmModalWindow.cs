/*
 * Confirmation modal for migration code input. The three-argument Show stores the player ID,
 * passphrase and token key, and a yes click forwards all three through onClickYes. The
 * one-argument Show replaces only the token key and keeps the ID and passphrase from earlier.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Framework.Login.Serialization.Response;
using Mana.Framework.Login;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    public class CodeInputConfirmModalWindow : ModalWindow
    {
        [SerializeField]
        private UIGameButton _yesButton = null;
        [SerializeField]
        private UIGameButton _cancelButton = null;

		private MigratePlayerDataProcess.MigrateTokenKey _tokenKey;
		private int _originalPlayerId;
		private string _passPhrase;
		public event Action<int, string, MigratePlayerDataProcess.MigrateTokenKey> onClickYes = (a, b, c) => { };
		
		public void Show(int originalPlayerId, string passPhrase, MigratePlayerDataProcess.MigrateTokenKey tokenKey)
		{
			_originalPlayerId = originalPlayerId;
			_passPhrase = passPhrase;
			
			Show(tokenKey);
		}
		
		public void Show(MigratePlayerDataProcess.MigrateTokenKey tokenKey)
		{
			_tokenKey = tokenKey;
			// Each Show turns both buttons back on, undoing any earlier SetClickable(false).
			SetClickable(true);
			base.Show();
		}

        public void OnClickYes()
        {
			onClickYes(_originalPlayerId, _passPhrase, _tokenKey);
        }

        public void SetClickable(bool clickable)
        {
            _yesButton.interactable = clickable;
            _cancelButton.interactable = clickable;
		}
    }
}
