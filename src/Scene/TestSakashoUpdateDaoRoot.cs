/*
 * Scene root whose initialization runs the base setup, initializes the localization manager, then
 * starts the _Save coroutine with empty success and failure callbacks.
 */
using System;
using System.Collections;


using Mana.Scene;


namespace Mana.Scene
{
	public class TestSakashoUpdateDaoRoot : SceneRoot
	{
		/// <summary>
		/// Left empty, so nothing runs in the early step for this scene.
		/// </summary>
		protected override void _EarlyInitialize()
		{
		}

		protected override void _Initialize()
		{
			base._Initialize();

			var localizationManager = LocalizationManager.Instance;
			localizationManager.Initialize();

			StartCoroutine(
				_Save(
					onSuccess: () => { },
					onFail: () => { }
					)
				);
		}

		IEnumerator _Save(Action onSuccess, Action onFail)
		{
			yield break;
		}
	}
}
