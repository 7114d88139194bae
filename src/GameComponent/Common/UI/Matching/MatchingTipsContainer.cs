/*
 * Holds a fixed set of five tips elements inside a snap-scroll view. InitializeTips stores the
 * model list and spawns the elements. UpdateTips shuffles the list and fills the elements in
 * order. If there are fewer than five models, the extra elements keep whatever text they had
 * before.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Model.MasterData;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Matching
{

	public class MatchingTipsContainer : GameBehaviour
	{
		//----------
		// property
		//----------

		#region property

		//スナップスクロールビュースクリプト
		[SerializeField]
		private UIScrollSnap _uiScrollSnap;
		//Tips 要素のプレハブ
		[SerializeField]
		private GameObject _tipsElementPrefab;
		[SerializeField]
		private Transform _tipsElementBaseTransform;

		// Tips の Model 配列
		private List<TipsModel> _tipsModelList = new List<TipsModel>();
		private List<TipsElement> _currentTipsElementList = new List<TipsElement>();
		#endregion
		/// <summary>
		/// Tips 表示要素を 5 つ生成して初期化する
		/// </summary>
		public void InitializeTips(List<TipsModel> tipsModelList)
		{
			_tipsModelList = tipsModelList;
			// Each call adds five more elements to _currentTipsElementList instead of replacing
			// the existing ones.
			for (int i = 0; i < 5; i++)
			{
				var _tipsElement = CommonUITools.SpawnPrefab<TipsElement>(_tipsElementPrefab, _tipsElementBaseTransform, true);
				_currentTipsElementList.Add(_tipsElement);
			}
			_uiScrollSnap.Initialize();
		}

		/// <summary>
		/// Tips をシャッフルして、表示を更新する
		/// </summary>
		public void UpdateTips()
		{
			_tipsModelList.Shuffle(null);

			var index = 0;
			foreach (TipsElement _tipsElement in _currentTipsElementList)
			{
				if (index < _tipsModelList.Count)
				{
					var _tipsModel = _tipsModelList[index];
					_tipsElement.SetTipsModel(_tipsModel);
				}
				index++;
			}
		}

	}
}
