/*
 * Main state of the title scene, entered from "init". It does no work of its own.
 */
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Title
{
	/// <summary>
	/// タイトルシーンメイン
	/// </summary>
	public class TitleStateMain : ManaState
	{
		// ---------------------------------------------
		// コンストラクタ
		// ---------------------------------------------
		public TitleStateMain()
		{
			this.stateName = "main";
		}

		// ---------------------------------------------
		// 実行するコルーチン
		// ---------------------------------------------
		protected override System.Collections.IEnumerator _Coroutine()
		{
			// The coroutine ends at once, so nothing in the title screen runs from this state.
			yield break;
		}
	}
}
