/*
 * Shows the gacha result page. It sets the background and titles, lists one thumbnail per result
 * card from highest rarity down, fills per-rarity counts, selects the first thumbnail and decides
 * whether the retry button is shown and enabled. _thumbnailCardInfoDict links each thumbnail to
 * its card, and _currentThumbnailContainer tracks the one selected thumbnail. DestroyPage restores
 * the initial titles and temple background and removes every thumbnail, so the next BuildPage
 * starts from an empty set.
 */
namespace Mana.GameComponent.Gacha.Controller {
	using System.Collections.Generic;
	using System.Linq;
	using GuardProperty;
	using UnityEngine;
	
	using Framework;
	using Mana.GameComponent.Common.UI;
	using Mana.GameComponent.Common.UI.Modal;
	using Mana.GameComponent.Common.UI.UGUICustom;
	using Mana.GameComponent.Gacha.UI;
	using Mana.Model.Card;
	using Mana.Model.Gacha;
	using Mana.Model.MasterData;
	using Mana.Model.Tutorial;
	using Mana.Service.Gacha;
	
	using Inventory = Mana.Model.Gacha.GachaResult.Inventory;

	public class GachaResultController : GameBehaviour {

		/// <summary>
		/// Member names are used as localization keys through ToString.
		/// </summary>
		private enum TextKey {
			GACHA_SCENE_TITLE_INITIALIZE_EN,
			GACHA_SCENE_TITLE_INITIALIZE_JP,
			GACHA_SCENE_TITLE_RESULT_EN,
			GACHA_SCENE_TITLE_RESULT_JP
		}
		
		#region const
		static private readonly int _RARITY_MIN = 1;
		static private readonly int _RARITY_MAX = 5;
		#endregion

		#region field
		private GachaSceneController _gachaSceneController;
		[SerializeField]
		private GachaResultContainer _gachaResultContainer;

		private ThumbnailContainer _currentThumbnailContainer;
		private Dictionary<ThumbnailContainer, CardInfo> _thumbnailCardInfoDict = new Dictionary<ThumbnailContainer, CardInfo>();

		[SerializeField]
		private TextLocalization _titleJp;
		[SerializeField]
		private TextLocalization _titleEn;

		#endregion

		#region public
		public void Initialize(GachaSceneController controller) {
			this._gachaSceneController = controller;
					this._gachaResultContainer.Initialize(this._gachaSceneController.ModalWindowManager);
		}

		public void BuildPage(System.Action onClickExecute, System.Action<ThumbnailContainer> onClickThumbnail) {
			this._gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.Default);

			this._titleJp.ReplaceTextByKey(TextKey.GACHA_SCENE_TITLE_RESULT_JP.ToString());
			this._titleEn.ReplaceTextByKey(TextKey.GACHA_SCENE_TITLE_RESULT_EN.ToString());
			
			this._gachaResultContainer.touchHandler = onClickExecute;
			this._gachaResultContainer.ShowPage();
			// Sized _RARITY_MAX + 1 so each rarity indexes its own slot. For example, rarities 5,
			// 5 and 3 give [0,0,0,1,0,2], and index 0 is never reported.
			var rarityNums = new int[_RARITY_MAX + 1];

			this._gachaSceneController.ResultCardInfoList
				.OrderByDescending(cardInfo => cardInfo.Rarity)
				.ToList()
				.ForEach(cardInfo => {
					// IsNew comes from the first inventory whose ItemId equals the card ID. First
					// throws when none matches, and duplicate cards share that first entry's flag.
					var thumbnailModel = ThumbnailModel.CreateCardReward(cardInfo.ID, cardInfo.Name, this._gachaSceneController.GachaResult.Inventories.First(inventory => inventory.ItemId == (long)cardInfo.ID).IsNew);
					var thumbnailModelContainer = this._gachaResultContainer.CreateThumbnailContainer(thumbnailModel, onClickThumbnail);
					this._thumbnailCardInfoDict[thumbnailModelContainer] = cardInfo;

					// The first container created, which has the highest rarity, becomes the
					// initial selection.
					if(this._currentThumbnailContainer == null) {
						this._currentThumbnailContainer = thumbnailModelContainer;
					}
					
					rarityNums[(int)cardInfo.Rarity]++;
				});

			for(var rarity = _RARITY_MIN; rarity <= _RARITY_MAX; rarity++) {
				this._gachaResultContainer.SetRarityNum(rarity, rarityNums[rarity]);
			}
			
			// Expects at least one result card; otherwise the current container is still null
			// here.
			this.OnClickThmbnail(this._currentThumbnailContainer);
			this._gachaResultContainer.ResetScrollPosition();

			var gachaProduct = this._gachaSceneController.GachaDetailController.SelectedGachaProduct;
			if( this._gachaSceneController.IsCurrentGachaFree()
				|| this._gachaSceneController.IsCurrentGachaRankUpSale() && !this._gachaSceneController.IsCurrentGachaTimeLimitedSaleEnable()   // 現在ランクアップ直販ガチャだがタイムセールが終了している
				|| this._gachaSceneController.IsSelectedGachaOnceADayByGem()
				|| this._gachaSceneController.IsSelectedGachaReachedBuyLimit()
			) {
				this._gachaResultContainer.ShowRetryGachaButton(false);
			} else {
				this._gachaResultContainer.ShowRetryGachaButton(true);
				var gachaProduct2 = this._gachaSceneController.GachaDetailController.SelectedGachaProduct;

				var isResourceAvailable = true;
				// Only coin and ticket payments are checked. Coin needs at least 100, so 99 coins
				// disables the button, and ticket needs at least 1 for the product's hall. Other
				// types leave the button enabled.
				switch(this._gachaSceneController.GachaDetailController.SelectedGachaResourceType) {
					case GachaProduct.GachaResourceType.Coin:
						var userCoin = this._gachaSceneController.GachaServiceManager.GetUserCoin();
						var totalCoin = 100;
						if(totalCoin > userCoin) {
							isResourceAvailable = false;
						}
						break;
					case GachaProduct.GachaResourceType.Ticket:
						var userTicket = this._gachaSceneController.GachaServiceManager.GetUserTicket(gachaProduct2.GachaHallId);
						var totalTicket = 1;
						if(totalTicket > userTicket) {
							isResourceAvailable = false;
						}
						break;
					default:
						break;
				}
				this._gachaResultContainer.SetActiveButton(isResourceAvailable);
			}
		}

		public void OnClickThmbnail(ThumbnailContainer thumbnailContainer) {

			// Tapping the thumbnail that is already on does nothing.
			if (thumbnailContainer.IsOn) {
				return;
			}

			// Turns the previous selection off before turning the new one on, so one thumbnail
			// stays on. The dictionary lookup requires a container created by BuildPage.
			if(this._currentThumbnailContainer != null) {
				this._currentThumbnailContainer.ChangeToggle(false);
			}

			thumbnailContainer.ChangeToggle(true);
			this._currentThumbnailContainer = thumbnailContainer;
			this._gachaResultContainer.SetCurrentCard(this._thumbnailCardInfoDict[this._currentThumbnailContainer], thumbnailContainer.ThumbnailModel.IsNew);
		}

		public void DestroyPage() {
			this._titleJp.ReplaceTextByKey(TextKey.GACHA_SCENE_TITLE_INITIALIZE_JP.ToString());
			this._titleEn.ReplaceTextByKey(TextKey.GACHA_SCENE_TITLE_INITIALIZE_EN.ToString());
			
			this._gachaResultContainer.HidePage();
			// The dictionary is cleared afterwards, so destroyed containers are not looked up on
			// the next build.
			foreach (var thumbnailModelContainer in this._thumbnailCardInfoDict.Keys) {
				Destroy(thumbnailModelContainer.CachedGameObject);
			}

			this._currentThumbnailContainer = null;
			this._thumbnailCardInfoDict.Clear();

			this._gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.GachaTemple);
		}
		#endregion
	}
}
