/*
 * Central entry for scene changes. SwitchScene stops the BGM, disables the back key and clears its
 * stack, records the target, and asks the scene manager to switch. The static constructor
 * re-enables the back key when a switch completes. Scene names are the enum member name with
 * "Scene" appended.
 */
using System;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library;
using Mana.Model;
using Mana.Model.SceneParameter;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Common
{
	public static class SceneSwitcher
	{
		public const string SceneSwitchTouchGuardKey = "SceneSwitcher.SwitchScene";

		static SceneSwitcher()
		{
			TeldaRel.Scene.SceneSwitchManager.OnSceneSwitchComplete = () =>
			{
				GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(true);
			};
		}

		public static T GetAndDestroyParam<T>() where T : SceneParam, new()
		{
			var param = TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
			// With no stored parameter a new T is returned; a stored parameter of another type
			// makes the cast throw.
			return param == null ? new T() : (T)param;
		}

		private static Scenes _CurrentScene;

		public static bool SwitchScene(Scenes nextScene, SceneParam sceneSwitchParam = null, string transitionPrefabName = "")
		{
			TeldaRel.Singleton<GameAudioManager>.Instance.StopCurrentBGM();

			GameSingleton<BackKeyManager>.Instance.SetBackKeyEnabledByFunction(false);

			GameSingleton<BackKeyManager>.Instance.ClearBackKeyStack();
			
			var sceneName = GetSceneName(nextScene);

			// The target is recorded before switching, so ReloadScene uses it even if
			// SwitchToScene returns false; before any switch it holds the enum's default value.
			_CurrentScene = nextScene;
			return TeldaRel.Scene.SceneSwitchManager.SwitchToScene(sceneName, transitionPrefabName, sceneSwitchParam);
		}

		public static bool ReloadScene(SceneParam sceneSwitchParam = null, string transitionPrefabName = "")
		{
			return SwitchScene(_CurrentScene, sceneSwitchParam, transitionPrefabName);
		}

		public static string GetSceneName(Scenes nextScene)
		{
			return String.Format("{0}Scene", nextScene.ToString());
		}
	}
}
