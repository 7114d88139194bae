/*
 * Sets up the platform button area of the title screen and handles taps on the achievement button.
 * Initialize stores the modal manager and leaves only the GPGS button visible.
 * ClickAchievementButton asks the platform manager to open achievements, and its callback shows an
 * error modal.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Platform;
using UnityEngine;
namespace Mana.GameComponent.Title.Container
{
	public class PlatformContainer : GameBehaviour
	{
		[SerializeField]
		private GameObject _GPGSButton;
		[SerializeField]
		private GameObject _gameCenterButton;
		private ModalWindowManager _modalWindowManager;
		public void Initialize(ModalWindowManager modalWindowManager)
		{
			this._modalWindowManager = modalWindowManager;
			this._GPGSButton.SetActive(false);
			this._gameCenterButton.SetActive(false);
			// Both buttons are hidden first, then GPGS alone is turned back on, so the Game Center
			// button stays hidden.
			this._GPGSButton.SetActive(true);
		}
		public void ClickAchievementButton()
		{
			string message = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_PLATFORM_ANDROID_ERROR_DIALOG_MESSAGE", new object[0]);
			// The callback opens the error modal with a title and the Android message; its close
			// handler hides that same modal.
			GameSingleton<PlatformAchievementManager>.Instance.OpenAchievement(delegate
			{
				CommonModalWindow modal = this._modalWindowManager.Get<CommonModalWindow>();
				modal.Show(GameSingleton<LocalizationManager>.Instance.GetText("COMMON_PLATFORM_ERROR_DIALOG_TITLE", new object[0]), message, CommonModalWindow.ModalType.Normal, CommonModalWindow.BodyTextAreaSize.Small, delegate
				{
					modal.Hide();
				}, null, null, null, true);
			});
		}
	}
}
