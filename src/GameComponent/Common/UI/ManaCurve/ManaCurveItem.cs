/*
 * One cost slot of the mana curve. It stores its cost, passes card counts to its gauge, and spawns
 * a change effect when animation is requested and the total for this cost differs from the
 * previous call.
 */
using Mana.Framework.GameComponent;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.ManaCurve
{
	/// <summary>
	/// マナカーブマス単位
	/// </summary>
	public class ManaCurveItem : GameBehaviour
	{
		//----------
		// property
		//----------

		#region property
		public int Cost
		{
			get; private set;
		}
		[SerializeField]
		private ManaCurveGauge _manaCurveGauge;
		[SerializeField]
		private Transform _effectParentTransform;
		[SerializeField]
		[Tooltip("マナカーブの状態が変化したときに流すエフェクトのPrefab")]
		private GameObject _itemChangedEffectPrefab;
		/// <summary>
		/// Total from the previous ShowGauge call. It starts at 0, so the first animated call with
		/// any cards plays the effect.
		/// </summary>
		private int _previousTotalNum;
		#endregion

		//----------
		// methods
		//----------

		#region methods
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="cost">自身の表すマナ</param>
		public void Initialize (int cost)
		{
			Cost = cost;
			_manaCurveGauge.Initialize();
		}

		/// <summary>
		/// ゲージ表示
		/// </summary>
		/// <param name="currentUnitNum">現在のユニットカード枚数</param>
		/// <param name="currentSpellNum">現在の呪文カード枚数</param>
		/// <param name="areaMaxCardNum">現在エリア内で使っている最大カード枚数</param>
		public void ShowGauge(int currentUnitNum, int currentSpellNum, int areaMaxCardNum, bool withAnimation)
		{
			_manaCurveGauge.ShowGauge(currentUnitNum, currentSpellNum, areaMaxCardNum);

			var _totalNum = currentUnitNum + currentSpellNum;
			// The total is stored even without animation, so a later animated call reacts only to
			// changes since the last display.
			if (_previousTotalNum != _totalNum && withAnimation)
			{
				CommonUITools.SpawnPrefab(_itemChangedEffectPrefab, _effectParentTransform);
			}
			_previousTotalNum = _totalNum;
		}
		#endregion
	}

}
