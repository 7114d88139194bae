/*
 * Builds a row of mana-curve bars, one per cost from Config.MIN_MANA_CURVE_RANGE to
 * Config.MAX_MANA_CURVE_RANGE inclusive, and fills them from a deck. Initialize spawns the items
 * ahead of time. SetDeck stores the deck and computes the shared bar scale and the unit and
 * other-card totals. ShowManaCurve then passes each cost's counts to its item. SetDeck must run
 * before ShowManaCurve, because ShowManaCurve reads _userDeck and AreaMaxCardNum.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Model;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Resource;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.ManaCurve
{
	/// <summary>
	/// マナカーブだけのコンテナ
	/// </summary>
	public class ManaCurveContainer : GameBehaviour
	{
		//----------
		// property
		//----------

		#region property

		[SerializeField]
		private GameObject _manaCurveItemPrefab;
		#endregion

		//----------
		// methods
		//----------
		#region methods

		#region declare variable methods
		//ゲートの横の座標(マナカーブアイテムの最初の座標)
		private Vector3 _initItemPosition = new Vector3(-120f, 0);
		//ゲートとゲートの間隔
		private Vector3 _distanceItemPosition = new Vector3(30f, 0);

		/// <summary>
		/// Keyed by cost and filled by _GetOrAddManaCurveItem, so each cost has at most one spawned
		/// item however often the items are requested.
		/// </summary>
		private Dictionary<int,ManaCurveItem> _manaCurveItemDictionary = new Dictionary<int, ManaCurveItem>();
		private UserDeck _userDeck;

		/// <summary>
		/// ユニットカード枚数
		/// </summary>
		public int TotalUnitNum
		{
			get; private set;
		}

		/// <summary>
		/// ユニット以外カード枚数
		/// </summary>
		public int TotalOthersNum
		{
			get; private set;
		}

		/// <summary>
		/// コスト帯ごとのカード枚数の最大値
		/// </summary>
		public int AreaMaxCardNum
		{
			get; private set;
		}
		#endregion
		/// <summary>
		/// マナカーブのマスを用意する
		/// </summary>
		public void Initialize()
		{
			for (var _cost = Config.MIN_MANA_CURVE_RANGE; _cost <= Config.MAX_MANA_CURVE_RANGE; ++_cost)
			{
				_GetOrAddManaCurveItem(_cost);
			}
		}

		/// <summary>
		/// デッキをセットする
		/// </summary>
		/// <param name="userDeck"></param>
		public void SetDeck(UserDeck userDeck)
		{
			_userDeck = userDeck;
			// One denominator shared by every gauge, so bar heights can be compared across costs.
			AreaMaxCardNum = _userDeck.GetMaxCardNumOfCostRange();

			// Reset before summing so that a second SetDeck call does not add onto the previous
			// deck's totals.
			TotalUnitNum = 0;
			TotalOthersNum = 0;

			for (var _cost = Config.MIN_MANA_CURVE_RANGE; _cost <= Config.MAX_MANA_CURVE_RANGE; ++_cost)
			{
				TotalUnitNum += _userDeck.GetCardNumByCostRangeAndCardType(_cost, CardType.Creature);
				TotalOthersNum += _userDeck.GetCardNumByCostRangeAndCardType(_cost, CardType.Others);
			}
		}

		/// <summary>
		/// マナカーブを表示する
		/// </summary>
		public void ShowManaCurve(bool withAnimation = false)
		{
			for (var _cost = Config.MIN_MANA_CURVE_RANGE; _cost <= Config.MAX_MANA_CURVE_RANGE; ++_cost)
			{
				var unitNum = _userDeck.GetCardNumByCostRangeAndCardType(_cost, CardType.Creature);
				var othersNum = _userDeck.GetCardNumByCostRangeAndCardType(_cost, CardType.Others);
				// Spawns the item here if Initialize has not already created it for this cost.
				var _manaCurveItem = _GetOrAddManaCurveItem(_cost);
				_manaCurveItem.ShowGauge(unitNum, othersNum, AreaMaxCardNum, withAnimation);
			}
		}
		#endregion
		#region privateMethods
		private ManaCurveItem _GetOrAddManaCurveItem(int cost)
		{
			if (_manaCurveItemDictionary.ContainsKey(cost))
			{
				return _manaCurveItemDictionary[cost];
			}

			var _manaCurveItem = CommonUITools.SpawnPrefab<ManaCurveItem> (_manaCurveItemPrefab, CachedTransform, true);
			_manaCurveItem.Initialize (cost);
			// Items step 30 units to the right per cost, starting at x = -120; for example, cost
			// MIN+3 sits at -120 + 3 * 30 = -30.
			_manaCurveItem.CachedTransform.localPosition = _initItemPosition
				+ (cost - Config.MIN_MANA_CURVE_RANGE) * _distanceItemPosition;
			_manaCurveItemDictionary.Add(cost, _manaCurveItem);

			return _manaCurveItem;
		}
		#endregion
	}

}
