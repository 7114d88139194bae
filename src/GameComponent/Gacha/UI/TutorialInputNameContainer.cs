/*
 * Tutorial step for naming the player, driving an input dialog, a confirm dialog and a navigation
 * text bubble. Initialize must run first, wiring the dialogs' events to handlers that forward to
 * the callbacks given in ShowInputWindow and ShowConfirmWindow. The name accepted in the input
 * dialog is kept and later passed to the confirm callback, so the expected order is input, then
 * confirm.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Gacha;
using Mana.Service.TextData;
using Mana.Service;
using UnityEngine;
using Mana.GameComponent.Common.UI;
using Mana.Model;
using Mana.GameComponent.Common.UI.Tutorial.ViewParts;
using Mana.GameComponent.Gacha.UI.Modal;

namespace Mana.GameComponent.Gacha.UI
{
    public class TutorialInputNameContainer : GameBehaviour
    {
        [SerializeField]
        private TutorialNaviTextParts _tutorialNaviTextParts;
        [SerializeField]
        private PlayerNameInputModalWindow _playerNameInputModalWindow;
        [SerializeField]
        private PlayerNameConfirmModalWindow _playerNameConfirmModalWindow;

        private string _playerName;

        /// <summary>
        /// Used in place of a null or empty name in ShowInputWindow.
        /// </summary>
        private string _DEFAULT_NAME = string.Empty;

        /// <summary>
        /// Stored by the Show methods and invoked by the matching On handlers, so each must be set
        /// before its handler runs.
        /// </summary>
        private Action<string> _OnInputDecided;
        private Action<string> _OnConfirmDecided;
        private Action _ConfirmCancel;

        public void Initialize()
        {
            this._playerNameInputModalWindow.Initialize();
            this._playerNameInputModalWindow.onOkClicked += new Action<string>(this.OnPlayerInputDecided);
            this._playerNameConfirmModalWindow.onOkClicked += new Action(this.OnPlayerConfirmDecided);
            this._playerNameConfirmModalWindow.onCancelClicked += new Action(this.OnPlayerConfirmCancel);
        }

        public void SetActive(bool active)
        {
            this.CachedGameObject.SetActive(active);
        }

        public void ShowInputWindow(string name, NgWordService service, Action<string> onDecided)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = this._DEFAULT_NAME;
            }
            this._playerNameInputModalWindow.Show(name,service);
            this._OnInputDecided = onDecided;
        }

        public void HideInputWindow()
        {
            this._playerNameInputModalWindow.Hide();
        }

        public void ShowConfirmWindow(string playerName, Action<string> onDecided, Action onCancel)
        {
            this._playerNameConfirmModalWindow.Show(playerName);
            this._OnConfirmDecided = onDecided;
            this._ConfirmCancel = onCancel;
        }

        public void HideConfirmWindow()
        {
            this._playerNameConfirmModalWindow.Hide();
        }

        public void ShowTutorialNavigation(string comment, string position)
        {
            // The comment key is localized here, while the position passes through unchanged with
            // the default navigation character.
            this._tutorialNaviTextParts.Open(GameSingleton<LocalizationManager>.Instance.GetText(comment), position, Config.DEFAULT_NAVIGATION_CHARA_ID);
        }

        public void HideTutorialNavigation()
        {
            this._tutorialNaviTextParts.Close();
        }

        public void OnPlayerInputDecided(string playerName)
        {
            // Ok events are ignored while the input dialog is not open.
            if (this._playerNameInputModalWindow.IsOpen == false)
            {
                return;
            }
            this._playerName = playerName;
            this._OnInputDecided(this._playerName);
        }

        public void OnPlayerConfirmDecided()
        {
            // Passes the name stored by OnPlayerInputDecided, not the one given to
            // ShowConfirmWindow.
            this._OnConfirmDecided(this._playerName);
        }

        public void OnPlayerConfirmCancel()
        {
            this._ConfirmCancel();
        }
    }
}
