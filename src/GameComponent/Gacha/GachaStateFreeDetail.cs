/*
 * State for the free gacha detail page: it builds the page, handles its buttons, and on the free
 * draw sends the player straight to the Lot state.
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
	/// ガシャ詳細 - 無料ガシャを管理するガシャ状態
	/// </summary>
	public class GachaStateFreeDetail : GachaStateBase
	{
		private GachaDetailController _gachaDetailController;

		public GachaStateFreeDetail()
		{
			stateName = GachaRoot.State.FreeDetail.ToString();
		}

		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaDetailController = _gachaSceneController.GachaDetailController;
		}

		protected override void _OnBeginState(string previousState)
		{
			_gachaRoot.SetPreviousState(previousState);

			// ヘッダー情報
			_gachaSceneController.GachaHeader.ChangeForFreeGacha();

			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => _gachaDetailController.BuildFreeGachaPage(OnClickPageButtons))
				.Subscribe(_ =>
				{
					_gachaRoot.SetActive(true);
					TouchGuardManager.Instance.Clear();
				});
		}

		/// <summary>
		/// When moving on to Lot, the page is handed to the lot controller to destroy later instead
		/// of now; any other exit destroys it at once.
		/// </summary>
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
			// Clicks are ignored while the root is inactive, that is before the page is built or
			// after the state ends.
			if (!_gachaRoot.IsActive()) return;
			switch (button)
			{
			case GachaDetailContainer.Button.CardLotList:
				StateMachine.Goto(GachaRoot.State.CardLotList.ToString());
				break;

			case GachaDetailContainer.Button.Low:
				_gachaSceneController.ShowLeagalModalWindow();
				break;

			// The free draw skips the confirm window: it selects the current hall's product, one
			// draw and the free resource, then enters Lot.
			case GachaDetailContainer.Button.Free:
				_gachaSceneController.GachaDetailController.SelectedGachaProduct = _gachaSceneController.GetGachaProduct(_gachaSceneController.CurrentGachaHallModel);
				_gachaSceneController.GachaDetailController.SelectedTimes = 1;
				_gachaSceneController.GachaDetailController.SelectedGachaResourceType = GachaProduct.GachaResourceType.Free;
				_gachaSceneController.GachaConfirmModalWindow.Hide();
				StateMachine.Goto(GachaRoot.State.Lot.ToString());
				break;
			}
		}
	}
}
