using UnityEngine.SceneManagement;

namespace Mana.GameComponent.Common
{
	/// <summary>
	/// The scene the engine runs now, by its name (compare with SceneSwitcher.GetSceneName).
	/// </summary>
	public static class SceneManagerHelper
	{
		public static string ActiveSceneName
		{
			get { return SceneManager.GetActiveScene().name; }
		}
	}
}
