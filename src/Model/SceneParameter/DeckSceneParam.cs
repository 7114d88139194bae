/*
 * Tells the deck scene how to open, either Default or DeckSelect, and where to go when it closes:
 * a target scene plus that scene's own parameters, which lets scenes chain back to where they came
 * from.
 */
using Mana.GameComponent;
using Mana.GameComponent.Common;

namespace Mana.Model.SceneParameter
{
	public class DeckSceneParam : SceneParam
	{

		public enum SceneType
		{
			Default,
			DeckSelect
		}

		/// <summary>
		/// Without arguments it opens in Default mode and returns to the main menu with no
		/// parameters.
		/// </summary>
		public DeckSceneParam()
		{
			this.SceneInitType = SceneType.Default;
			this.ReturnSceneType = Scenes.MainMenu;
			this.ReturnSceneParam = null;
		}

		/// <summary>
		/// returnSceneParam is handed on as given and may be null.
		/// </summary>
		public DeckSceneParam(SceneType sceneInitType, Scenes returnSceneType, SceneParam returnSceneParam)
		{
			this.SceneInitType = sceneInitType;
			this.ReturnSceneType = returnSceneType;
			this.ReturnSceneParam = returnSceneParam;
		}
		
		/// <summary>
		/// シーン初期化の種類
		/// </summary>
		public SceneType SceneInitType { get; private set; }
		
		/// <summary>
		/// 復帰先のシーン
		/// </summary>
		public Scenes ReturnSceneType { get; private set; }
		
		/// <summary>
		/// 復帰先シーンのシーンパラメータ
		/// </summary>
		public SceneParam ReturnSceneParam { get; private set; }
		
	}
}
