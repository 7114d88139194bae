using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.DeviceMigrate
{
    /// <summary>
    /// Tells the player that the migration is done; OK goes back to the title, where the login plays as the
    /// migrated player.
    /// </summary>
    public class CodeInputFinishModalWindow : ModalWindow
    {
        [SerializeField]
        private UIGameButton _okButton;

        public override void Initialize()
        {
            if (_okButton != null)
            {
                _okButton.onClick.AddListener(OnClickOk);
            }
            base.Initialize();
        }

        public void OnClickOk()
        {
            Hide();
            SceneSwitcher.SwitchScene(Scenes.Title);
        }
    }
}
