/*
 * Runs a gacha draw for a product and hands the saved result to a callback. ExecuteLot first
 * rejects a rank-up sale gacha whose time-limited sale has ended. It then chains draw, mission
 * progress and save, keeping the subscription in _subscriptions so that a new lot disposes the
 * previous chain. Initialize must precede ExecuteLot, since it creates _subscriptions.
 */
namespace Mana.GameComponent.Gacha.Controller {
	using System;
	using System.Linq;
	using TeldaRel;
	using TeldaRel.Reactive.Core;
	using TeldaRel.Transaction;
	using UI;
	using UniRx;
	using UnityEngine;
	
	using Framework;
	using Framework.UI;
	using Mana.Framework.Exception;
	using Mana.Framework.GameComponent;
	using Mana.GameComponent.Common;
	using Mana.GameComponent.Common.UI;
	using Mana.GameComponent.MainMenu.Controller;
	using Mana.Model.Card;
	using Mana.Model.Gacha;
	using Mana.Model.MasterData;
	using Mana.Model.Mission;
	using Mana.Model.Tutorial;
	using Mana.Repository.MasterData;
	using Mana.Scene.Mission.Manager;
	using Mana.Service.Gacha;
	using Mana.Service.Mission;
	using Mana.Service.Sakasho.Payment;
	

	public class GachaLotController : GameBehaviour {
		#region field
		private GachaSceneController _gachaSceneController;

		/// <summary>
		/// Defaults to a no-op, so ExecuteDestroyPage can run before any callback is set.
		/// </summary>
		private Action _destroyPage = () => { };

		private CompositeDisposable _subscriptions;

		#endregion

		#region public

		public void Initialize(GachaSceneController controller) {
			this._gachaSceneController = controller;

			this._subscriptions = new CompositeDisposable();
		}
		
		public void SetDestroyPage(Action callback) {
			this._destroyPage = callback;
		}

		public void ExecuteDestroyPage() {
			this._destroyPage();
			// Reset after running, so a second call does not repeat the previous teardown.
			this._destroyPage = () => { };
		}

		public void ExecuteLot(GachaProduct gachaProduct, int times, Action<GachaResult> callback) {

			// Disposes any earlier draw chain still pending before starting a new one.
			this._subscriptions.Clear();

			// ガチャを引くときのチェックを行っている. (ランクアップ直販ガチャかつタイムセールが終了していた時).
			GachaHallRepository repository = this._gachaSceneController.GachaServiceManager.GachaHallRepository;
			uint gachaHallId = gachaProduct.GachaHallId;
			GachaHallModel model = repository.CreateById(gachaHallId);
			// The sale check is repeated at draw time. An ended sale shows the fatal purchase
			// dialog with the Quit type, and nothing is drawn.
			if (model.IsRankUpSaleGacha() && !this._gachaSceneController.IsEnableTimeLimitedSaleGacha(model.ID)) {
				//ランクアップ直販ガチャかつタイムセールが終了していた時、エラーにする.
				Observable.Throw<Unit>(new GameFatalGachaPurchaseException())
					.ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
					.Subscribe();
				return;
			}
			
			// ガチャを引く.
			Observable.ReturnUnit()
				.SelectMany(_ => gachaProduct.Draw(this._gachaSceneController.GachaDetailController.SelectedGachaResourceType, times, this._gachaSceneController.GachaServiceManager.UserVirtualCurrencyRepository))
				.SelectMany(result => {
					// ミッション確認・報告
					GameSingleton<MissionManager>.Instance.CheckAndProgress(
						MissionConditionType.GachaExecute,
						new Mana.Service.Mission.MissionChecker.GachaExecuteMissionParameter(gachaProduct.IsFree, model.ID)
						);
					// ガチャ結果の保存と、ガチャ結果の返却.
					return GachaProduct.Save(result,
						this._gachaSceneController.GachaServiceManager.UserProfileRepository,
						this._gachaSceneController.UserProfile.UserProfileModel,
						this._gachaSceneController.GachaServiceManager.UserExecutedGachaRepository);
				})
				.CatchIgnore<GachaResult, SakashoException>(e => this._HandlePurchaseException(e))

		  .RethrowIf<GachaResult, Exception, GameFatalGachaPurchaseException>(
			  e => true,
			  e => {
				  // Any error reaching this step is replaced by GameFatalGachaPurchaseException,
				  // after the connecting overlay is hidden and the present box result cache is
				  // reset.
				  GameSingleton<ConnectingOverlayManager>.Instance.Hide(ConnectingOverlayManager.OverlayType.Connecting);
				  PresentBoxController.ResetFetchedResultCache();
				  return new GameFatalGachaPurchaseException();
			  })
		  .ShowDialogIfGameException(ExceptionDialogType.Cancel)
		  .ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
		  .Subscribe( result => {
			// プロダクトの情報を解放する
            SakashoGetProductsProcess.ResetProcessCache();
			// The product cache is reset before the callback receives the saved result.
			callback(result);
		} )
		.AddTo(this._subscriptions);
		}

		private void _HandlePurchaseException(SakashoException e) {
			// The two payment-access IDs break to the final throw, and every other ID is thrown
			// from the default branch, so e is rethrown in each case.
			switch (e.ErrorId) {
				case SakashoErrorId.PaymentApiAccessDeactivated:
				case SakashoErrorId.PaymentApiAccessDenied:
					break;
				default:
					throw e;
			}

			throw e;
		}
		#endregion
	}
}
