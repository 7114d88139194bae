/*
 * Sizes two bar images, one for units and one for spells, for a single cost. The combined height
 * is scaled against the card count of the busiest cost range, so that range reaches _MAX_HEIGHT.
 * That height is then split between the two images by their share of the cards. ShowGauge resets
 * localScale to one after sizing.
 */
using Mana.Framework.GameComponent;
using Mana.Model;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.ManaCurve
{
	public class ManaCurveGauge : GameBehaviour
	{
		//-------------
		// constant
		//-------------
		#region constant

		/// <summary>
		/// ゲージ最大高さ
		/// </summary>
		private const float _MAX_HEIGHT = 60f;
		/// <summary>
		/// ゲージの初期出現秒数
		/// </summary>
		private const float _INIT_GAUGE_DURATION = 0.7f;
		#endregion
		//----------
		// property
		//----------
		#region property
		/// <summary>
		/// ユニットゲージ画像
		/// </summary>
		[SerializeField]
		private Image _unitManaGaugeImage;

		/// <summary>
		/// 呪文ゲージ画像
		/// </summary>
		[SerializeField]
		private Image _spellManaGaugeImage;
		#endregion

		//----------
		// methods
		//----------

		#region methods
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(){
		}

		/// <summary>
		/// ゲージ表示
		/// </summary>
		/// <param name="currentUnitNum">現在のユニットカード枚数</param>
		/// <param name="currentSpellNum">現在の呪文カード枚数</param>
		/// <param name="areaMaxCardNum">現在エリア内で使っている最大カード枚数</param>
		public void ShowGauge(int currentUnitNum, int currentSpellNum, int areaMaxCardNum){
			_SetData (currentUnitNum, currentSpellNum, areaMaxCardNum);
			CachedTransform.localScale = Vector3.one;
		}
		#endregion
		#region privateMethods
		/// <summary>
		/// データ挿入、ゲージセット
		/// </summary>
		private void _SetData (int currentUnitNum, int currentSpellNum, int areaMaxCardNum)
		{
			var totalCardNum = currentUnitNum + currentSpellNum;
			// Example: 3 cards against an areaMaxCardNum of 6 gives 60 * 3 / 6 = 30.
			var currentTotalGaugeHeight = _MAX_HEIGHT * totalCardNum / areaMaxCardNum;
			// Continuing the example, 2 units and 1 spell out of 30 give a unit height of 20 and a
			// spell height of 10. The zero check avoids 0 / 0 when this cost has no cards.
			var unitGaugeHeight = totalCardNum == 0 ? 0 : currentTotalGaugeHeight * currentUnitNum / totalCardNum;
			var spellGaugeHeight = totalCardNum == 0 ? 0 : currentTotalGaugeHeight * currentSpellNum / totalCardNum;

			// Only the height changes; the width is kept from the current sizeDelta.
			RectTransform _unitRectTransform = _unitManaGaugeImage.rectTransform;
			_unitManaGaugeImage.rectTransform.sizeDelta = new Vector2 (_unitRectTransform.sizeDelta.x, unitGaugeHeight);

			RectTransform _spellRectTransform = _spellManaGaugeImage.rectTransform;
			_spellManaGaugeImage.rectTransform.sizeDelta = new Vector2 (_spellRectTransform.sizeDelta.x, spellGaugeHeight);
		}
		#endregion
	}
}
