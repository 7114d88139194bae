/*
 * State that shows the card lot list for the current gacha: entering loads and builds the list
 * page, leaving destroys it, and the page buttons page through it.
 */
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;
using Mana.Framework.Exception;
using Mana.Scene;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Gacha.Controller;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Model.Gacha;
using UniRx;

namespace Mana.GameComponent.Gacha
{
	/// <summary>
	/// カードの一覧を管理するガシャ状態
	/// </summary>
	public class GachaStateCardLotList : GachaStateBase
	{
		private GachaCardLotListController _gachaCardLotListController;

		// 今回表示をロードしたかどうか
		private bool _isLoaded;

		// 前回の状態
		private string _previousState;

		public GachaStateCardLotList()
		{
			stateName = GachaRoot.State.CardLotList.ToString();
		}

		protected override void _OnInitialize()
		{
			base._OnInitialize();
			_gachaCardLotListController = _gachaSceneController.GachaCardLotListController;
		}

		protected override void _OnBeginState(string previousState)
		{
			_previousState = previousState;
			// The previous state is recorded on the root, and the back key is then routed to the
			// root's OnClickBack.
			_gachaRoot.SetPreviousState(previousState);

			// 戻るボタンタッチ対応
			BackKeyManager.Instance.PushBackKey(_gachaRoot.OnClickBack, true);

			// Loading runs behind the connecting overlay; Sakasho errors are rethrown and game
			// errors show a retry dialog. The page is built with true for paid gachas. The root is
			// only activated and the touch guard cleared once the page is built.
			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => _gachaCardLotListController.CreateCardLotList())
				.RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry)
				.SelectMany(_ => _gachaCardLotListController.BuildPage(!_gachaSceneController.IsCurrentGachaFree()))
				.Subscribe(_ =>
				{
					_gachaRoot.SetActive(true);
					TouchGuardManager.Instance.Clear();
				});
		}

		protected override void _OnEndState(string nextState)
		{
			_gachaCardLotListController.DestroyPage();
		}

		public void OnClickIncrimentPageIndex()
		{
			_gachaCardLotListController.IncrimentPageIndex();
		}

		public void OnClickDecrimentPageIndex()
		{
			_gachaCardLotListController.DecrimentPageIndex();
		}
	}
}
