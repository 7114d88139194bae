using UnityEngine;


namespace Mana.GameComponent.Battle.UI{
	/// <summary>
	/// ArenaGuideChara 専用描画順設定コンポーネント
	/// </summary>
	public class ArenaGuideCharaSortingLayerSetter : Common.UI.CommonEffectSortingLayerSetter
	{
		/// <summary>
		/// レイヤ情報
		/// </summary>
		public enum EffectPartsSortingLayer
		{
			/// <summary>
			/// The member name is used as the sorting layer name, so it must match a layer defined
			/// in the project.
			/// </summary>
			ArenaGuideChara,
		}
		[SerializeField]
		EffectPartsSortingLayer _arenaguidecharaLayer;

		/// <summary>
		/// 描画順
		/// </summary>
		[SerializeField]
		[Range(-10000,10000)]
		
		int _orderInLayer;

				
		/// <summary>
		/// レイヤ名取得
		/// </summary>
		/// <returns>レイヤ名</returns>
		public override string GetLayerName ()
		{
			return _arenaguidecharaLayer.ToString();
		}

		/// <summary>
		/// 描画順設定
		/// </summary>
		/// <returns>描画順</returns>
		public override int GetOrderInLayer ()
		{
			// Kept within -10000 to 10000 by the Range attribute in the inspector.
			return _orderInLayer;
		}
	}
}
