/*
 * Abstract test-scene base that splits startup into two steps: Awake runs _EarlyInitialize and
 * Start runs _Initialize. _Initialize resets the time scale to normal and, in debug builds, starts
 * debug mode if a SceneDebug component is present.
 */
using UnityEngine;

using Mana.GameComponent.ManaDebug.DebugMenu;

namespace Mana.Scene
{
	public abstract class TestSceneRoot : TeldaRel.GameBehaviour
	{
		void Awake()
		{
			_EarlyInitialize();
		}

		protected virtual void Start()
		{
			_Initialize();
		}

		protected virtual void _EarlyInitialize() {}

		protected virtual void _Initialize()
		{
			//時間経過を通常に
			Time.timeScale = 1.0f;

			//デバッグモードを起動する
			if (Debug.isDebugBuild)
			{
				//デバッグメニュー起動
				SceneDebug sceneDebug = GetComponent<SceneDebug>();
				if (sceneDebug != null) {
					sceneDebug.StartDebugMode();
				}
			}
		}
	}
}
