/*
 * Modal that shows a localized error message. The lookup key is a fixed prefix joined with the
 * error ID's string form.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    public class CodeInputErrorModalWindow : ModalWindow
    {
        [SerializeField]
        private Text _errorText = null;

        private enum _Trigger
        {
            Open,
            Close
        }

        private static readonly string _ERROR_MSG = "DEVICE_MIGRATE_ERROR_";
        public void Show(SakashoErrorId errorId)
        {
            base.Show();

            // The text is looked up on every call after the window is shown, so each error ID gets
            // its own localized message.
            string text = GameSingleton<LocalizationManager>.Instance.GetText(_ERROR_MSG + errorId);
            this._errorText.text = text;
        }
    }
}
