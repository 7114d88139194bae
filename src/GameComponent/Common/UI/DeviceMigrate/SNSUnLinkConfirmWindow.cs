/*
 * A confirmation dialog that shows a section title and a user name, then hides itself and runs the
 * caller's OK or cancel action. Initialize wires the two buttons once, and Show stores the two
 * actions that those buttons later run.
 */
using System;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Service;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    public class SNSUnLinkConfirmWindow : ModalWindow
    {
        [SerializeField]
        private UIGameButton _okButton;
        [SerializeField]
        private UIGameButton _cancelButton;

        [SerializeField]
        private Text _sectionTitleText;
        [SerializeField]
        private Text _userName;

        /// <summary>
        /// These default to no-op actions, so a click before any Show call still has something to
        /// invoke.
        /// </summary>
        private System.Action _okSelected = () => { };
        private System.Action _cancelSelected = () => { };

        public override void Initialize()
        {
            // Each call to Initialize adds another listener, so it should run once per window.
            _okButton.onClick.AddListener(_OnOkClicked);
            _cancelButton.onClick.AddListener(_OnCancelClicked);

            base.Initialize();
        }

        /// <summary>
        /// UIを表示
        /// </summary>
        /// <param name="sectionTitleText">SectionTitleText</param>
        /// <param name="name">Name</param>
        /// <param name="okSelected">OKボタン押下後処理</param>
        /// <param name="cancelSelected">CANCELボタン押下後処理</param>
        public virtual void Show(string sectionTitleText, string name, System.Action okSelected, System.Action cancelSelected)
        {
            _sectionTitleText.text = sectionTitleText;
            _userName.text = name;

            _okSelected = okSelected;
            _cancelSelected = cancelSelected;

            Show();
        }

        private void _OnOkClicked()
        {
            // The window is hidden before the stored action runs. The action comes from the last
            // Show and must not be null, because Invoke is called on it directly.
            Hide();

            _okSelected.Invoke();
        }

        private void _OnCancelClicked()
        {
            Hide();

            _cancelSelected.Invoke();
        }
    }
}
