using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.MainMenu.Controller;

namespace Mana.Scene
{
	/// <summary>
	/// Root of the main menu scene: plays the menu's music and sets up the scene controller, which builds the
	/// menu's services, windows and transitions and runs the landing checks (login bonus, presents, results,
	/// missions, inductions).
	/// </summary>
	public class MenuRoot : SceneRoot
	{
		public const GameAudioManager.BankType MENU_BANK_TYPE = GameAudioManager.BankType.BGM_Bundle;

		public const string MENU_BGM_FILE = "bgm_mainmenu";

		protected override void _Initialize()
		{
			base._Initialize();
			GameAudioManager.Instance.PlayBGM(MENU_BANK_TYPE, MENU_BGM_FILE, null, true);
			SceneSingleton<MainMenuSceneController>.Instance.Initialize();
		}
	}
}
