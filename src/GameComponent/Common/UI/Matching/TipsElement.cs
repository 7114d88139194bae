/*
 * One tips card that copies a TipsModel's title and content into two text fields.
 * MatchingTipsContainer.UpdateTips calls it for each element that has a model.
 */
using Mana.Framework.GameComponent;
using Mana.Model.MasterData;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Matching
{
    public class TipsElement : GameBehaviour
	{
		//----------
		// property
		//----------

		#region property

		//タイトルテキスト
		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _contentText;
		#endregion

		/// <summary>
		/// TipsModel をセットして、テキストを設定する
		/// </summary>
		public void SetTipsModel(TipsModel tipsModel)
		{
			_titleText.text = tipsModel.TipsTitle;
			_contentText.text = tipsModel.TipsContent;
		}

	}
}
