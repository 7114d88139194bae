/*
 * Lets callers enable or disable the footer's switch button.
 */
using UnityEngine;
using Mana.GameComponent.Common.UI.UGUICustom;

namespace Mana.GameComponent.Mission.UI
{
	public class MissionFooterContainer : GameBehaviour
	{
		[SerializeField] UIGameButton _switchButton;
        public void SetSwitchButton(bool active){
            _switchButton.interactable = active;
        }
	}
}
