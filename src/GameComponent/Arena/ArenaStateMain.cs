/*
 * The idle "main" arena state, whose coroutine ends at once.
 */
using System.Collections;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Arena
{
	public class ArenaStateMain : ManaState
	{
		public ArenaStateMain()
		{
			stateName = "main";
		}

		protected override IEnumerator _Coroutine()
		{
			yield break;
		}
	}
}
