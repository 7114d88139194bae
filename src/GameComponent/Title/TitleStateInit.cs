/*
 * First state of the title scene. It initializes the scene controller, then switches to the state
 * named "main" and ends.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Title.Controller;

namespace Mana.GameComponent.Title
{
	/// <summary>
	/// タイトルシーン初期化
	/// </summary>
	public class TitleStateInit : ManaState
	{
		// ---------------------------------------------
		// コンストラクタ
		// ---------------------------------------------
		public TitleStateInit()
		{
			// Goto finds a state by this name. The "main" it jumps to is the name TitleStateMain
			// sets.
			this.stateName = "init";
		}

		// ---------------------------------------------
		// 実行するコルーチン
		// ---------------------------------------------
		protected override System.Collections.IEnumerator _Coroutine()
		{
			// 初期化
			SceneSingleton<TitleSceneController>.Instance.Initialize();

			// 次へ
			StateMachine.Goto("main");

			yield break;
		}
	}
}
