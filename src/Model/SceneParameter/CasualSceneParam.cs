namespace Mana.Model.SceneParameter
{
	public class CasualSceneParam : SceneParam
	{
		public CasualSceneParam()
		{
		}

		/// <summary>
		/// The parameterless constructor leaves the type at None.
		/// </summary>
		public CasualSceneParam(SceneType sceneType)
		{
			this.SceneInitType = sceneType;	
		}

		/// <summary>
		/// シーン初期化の種類
		/// </summary>
		public enum SceneType
		{
			None,
			/// <summary>
			/// カジュアルメイン
			/// </summary>
			CasualMain,
			/// <summary>
			/// フリー対戦デッキ選択
			/// </summary>
			FreeMatchDeckSelect,
			/// <summary>
			/// Wi-Fi対戦デッキ選択
			/// </summary>
			PrivateMatchDeckSelect,
		}

		/// <summary>
		/// This setter is public, unlike the other scene parameters, so the value can change after
		/// construction.
		/// </summary>
		public SceneType SceneInitType { get; set; }
	}
}
