/*
 * The "init" state initializes the arena scene controller, then immediately moves to "main".
 */
using System.Collections;
using Mana.GameComponent.Arena.Controller;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Arena
{
	public class ArenaStateInit : ManaState
	{
		public ArenaStateInit()
		{
			stateName = "init";
		}

		protected override IEnumerator _Coroutine()
		{
			SceneSingleton<ArenaSceneController>.Instance.Initialize();

			StateMachine.Goto("main");

			yield break;
		}
	}
}
