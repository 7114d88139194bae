/*
 * State for a paid gacha detail page: it sets the header by gacha kind, builds the paid page, and
 * turns its gem, coin and ticket buttons into the confirm window. The confirm window's OK is
 * handled by the base class and leads to Lot. Leaving mirrors the free page: the page is handed to
 * the lot controller when going to Lot and destroyed otherwise.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Gacha.UI;
using UnityEngine;
using Mana.Framework.UI;
using Mana.GameComponent.Gacha.Controller;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Model.Gacha;
using Mana.Scene;
using Mana.GameComponent.Common.UI.TouchGuard;
using UniRx;

namespace Mana.GameComponent.Gacha
{
	/// <summary>
	/// ガシャ詳細 - 有料（ジェムガシャ）を管理するガシャ状態
	/// </summary>
	public class GachaStateGemDetail : GachaStateBase
	{
		private GachaDetailController _gachaDetailController;

		public GachaStateGemDetail()
		{
			stateName = GachaRoot.State.GemDetail.ToString();
		}

		private const int _STANDARD_GACHA_ID = 20001;

		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaDetailController = _gachaSceneController.GachaDetailController;
		}

		protected override void _OnBeginState(string previousState)
		{
			_gachaRoot.SetPreviousState(previousState);
			// Routes confirm-window buttons to the base handler, which stores the chosen count and
			// enters Lot on OK.
			_gachaSceneController.GachaConfirmModalWindow.touchHandler = _OnClickConfirmModalWindow;

			// 有料ガシャの種類で、表示内容とコール処理を分岐
			if (_gachaSceneController.CurrentGachaHallModel.ID == _STANDARD_GACHA_ID)
			{
				_gachaSceneController.GachaHeader.ChangeForPaidGacha();
			}
			else if (_gachaSceneController.CurrentGachaHallModel.IsRankUpSaleGacha())
			{
				_gachaSceneController.GachaHeader.ChangeForPaidSpecialGacha();
			}
			else if (_gachaSceneController.CurrentGachaHallModel.PayableResourceType == PayableResourceType.GemOnly)
			{
				_gachaSceneController.GachaHeader.ChangeForPaidPremiumGacha();
			}
			else
			{
				_gachaSceneController.GachaHeader.ChangeForPaidEventGacha();
			}

			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => _gachaDetailController.BuildPaidGachaPage(OnClickPageButtons))
				.Subscribe(_ =>
				{
					_gachaRoot.SetActive(true);
					TouchGuardManager.Instance.Clear();
				});
		}

		protected override void _OnEndState(string nextState)
		{
			_gachaRoot.SetActive(false);
			if (nextState == GachaRoot.State.Lot.ToString())
			{
				_gachaSceneController.GachaLotController.SetDestroyPage(_gachaDetailController.DestroyPage);
			}
			else
			{
				_gachaDetailController.DestroyPage();
			}
		}

		public void OnClickPageButtons(GachaDetailContainer.Button button)
		{
			if (!_gachaRoot.IsActive()) return;

			// SelectedGachaProduct must already be set, since it is read for every button,
			// including the list and legal ones.
			var gachaProduct = _gachaSceneController.GachaDetailController.SelectedGachaProduct;
			var gachaHallId = gachaProduct.GachaHallId;

			switch (button)
			{
			case GachaDetailContainer.Button.Gem:
				
				// A recovery check for unfinished purchase transactions runs first, hosted under
				// the gem error window's parent; if one was aborted, nothing more is done for this
				// click.
				Observable.ReturnUnit()
					.SelectMany(_ => _gachaSceneController.PurchaseController.StartRecoverCheckProcess(_gachaSceneController.GemErrorModalWindow.CachedTransform.parent))
					.Subscribe(hasAbortedTransaction =>
					{
						if (hasAbortedTransaction) return;

						int userGem = _gachaSceneController.GachaServiceManager.GetUserGem();
						int needGem = (int)gachaProduct.Price;

						// Example: 300 gems against a price of 500 shows the gem shortage window
						// and no confirm window.
						if (userGem < needGem)
						{
							// ジェムが足りていない場合は、ジェム不足モーダルウィンドウ表示
							_gachaSceneController.ShowGemErrorModalWindow();
							return;
						}

						_gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Gem;
						
						// The remaining buy limit caps how many draws the confirm window offers.
						int remainBuyLimtit = gachaProduct.GetRemainBuyLimit();
						if (gachaProduct.GachaDiscountType == GachaProduct.DiscountType.OnceADay ||
							gachaProduct.GachaDiscountType == GachaProduct.DiscountType.OnceADayWithinOneMonth)
						{
							// 1日1回制限は回数選択しない
							remainBuyLimtit = 1;
						}
						_gachaSceneController.GachaConfirmModalWindow.Show(userGem, needGem, gachaHallId, GachaProduct.GachaResourceType.Gem, remainBuyLimtit);
					});
				break;

			case GachaDetailContainer.Button.Coin:
				// Coin and ticket draws pass -1 as the limit and a fixed cost: 100 coins, or one
				// of this hall's tickets.
				int userCoin = _gachaSceneController.GachaServiceManager.GetUserCoin();
				int needCoin = 100;
				_gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Coin;
				_gachaSceneController.GachaConfirmModalWindow.Show(userCoin, needCoin, gachaHallId, GachaProduct.GachaResourceType.Coin, -1);
				break;

			case GachaDetailContainer.Button.Ticket:
				_gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Ticket;
				int userTicket = _gachaSceneController.GachaServiceManager.GetUserTicket(gachaHallId);
				int needTicket = 1;
				_gachaSceneController.GachaConfirmModalWindow.Show(userTicket, needTicket, gachaHallId, GachaProduct.GachaResourceType.Ticket, -1);
                break;

			case GachaDetailContainer.Button.CardLotList:
				StateMachine.Goto(GachaRoot.State.CardLotList.ToString());
				break;

			case GachaDetailContainer.Button.Low:
				_gachaSceneController.ShowLeagalModalWindow();
				break;
			}
		}
	}
}
