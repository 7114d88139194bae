using Mana.Model;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Common.UI.Modal
{
    /// <summary>
	/// カード詳細共通モーダル
	/// </summary>
	public class CommonCardDetailModalWindow : ModalWindow
	{
		#region ゲームオブジェクト変数

		[SerializeField]
		private GameObject _cardDetailCommonPrefab;
		[SerializeField]
		private Transform _cardParentTransform;
		[SerializeField]
		private Text _flavorText;
		[SerializeField]
		private GameObject _skillDetailModalWindowPrefab;

		#endregion

		private Model.Card.CardInfo _cardInfo;
		private CardDetailCommon _cardDetailCommon;
		private SkillDetailModalWindow _skillDetailModalWindow;

		#region メソッド

		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="cardInfo"> カードの情報 </param>
		public void Show(Model.Card.CardInfo cardInfo)
		{
            // The card view and its click handlers are created only once, so repeat calls do not
            // stack subscriptions.
            if (_cardDetailCommon == null)
			{
				_cardDetailCommon = CommonUITools.SpawnPrefab<global::Mana.GameComponent.Common.UI.Card.CardDetailCommon>
				(
					_cardDetailCommonPrefab,
					_cardParentTransform,
					true
				);
				_cardDetailCommon.onWholeCardAreaClicked += Hide;
				_cardDetailCommon.onDescriptionAreaClicked += () =>
				{
					// The skill window is spawned next to this modal, not inside it, and moved on
					// top each time it opens.
					if (_skillDetailModalWindow == null)
					{
                        _skillDetailModalWindow = CommonUITools.SpawnPrefab<SkillDetailModalWindow>
						(
						    _skillDetailModalWindowPrefab, 
						    CachedTransform.parent, 
						    true
						);
					}
					_skillDetailModalWindow.CachedTransform.SetAsLastSibling();
					// Reads the _cardInfo field, not the value captured at subscription time, so
					// it shows the card currently displayed.
					_skillDetailModalWindow.Show(_cardInfo);
					return;
				};
			}

			_cardInfo = cardInfo;
            _cardDetailCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, true);
			_flavorText.text = cardInfo.FlavorText;
			// The scale is reset so the open animation starts from full size.
			this._windowAnimatorHandler.CachedTransform.localScale = Vector3.one;

			base.Show();
		}
		#endregion
	}
}
