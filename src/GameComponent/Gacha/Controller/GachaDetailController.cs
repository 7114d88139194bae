/*
 * Builds the detail page for either the free (dust) or the paid (gem) gacha of the current gacha
 * hall. Each public Build method starts a coroutine that works over several frames: it loads and
 * spawns the matching prefab under _detailParent, fills its container with remaining time,
 * featured cards and click handlers, opens it, runs the tutorial check, then signals the returned
 * observable once. The built container is kept for DestroyPage. The paid path also records
 * SelectedGachaProduct, which other controllers read along with SelectedGachaResourceType.
 * Initialize must run first, because every step reads through the scene controller.
 */
namespace Mana.GameComponent.Gacha.Controller {
	using System;
	using System.Collections;
	using System.Linq;
	using TeldaRel;
	using TeldaRel.Transaction;
	using GuardProperty;
	using UniRx;
	using UnityEngine;

	using Framework;
	using Mana.Framework.GameComponent;
	using Mana.GameComponent.Common;
	using Mana.GameComponent.Common.UI;
	using Mana.GameComponent.Common.UI.Card;
	using Mana.GameComponent.Common.UI.Modal;
	using Mana.GameComponent.Common.UI.TouchGuard;
	using Mana.GameComponent.Common.UI.UGUICustom;
	using Mana.GameComponent.Gacha.UI;
	using Mana.GameComponent.Tutorial;
	using Mana.Model.Card;
	using Mana.Model.Gacha;
	using Mana.Model.MasterData;
	using Mana.Model.Reward;
	using Mana.Model.Tutorial;
	using Mana.Repository.MasterData;
	using Mana.Resource;
	using Mana.Service.Gacha;

	using Inventory = Mana.Model.Gacha.GachaResult.Inventory;

	public class GachaDetailController : GameBehaviour {

		#region serialize
		[SerializeField]
		private Transform _detailParent;
		[SerializeField]
		private GameObject _cardDetailContainerPrefab;
		[SerializeField]
		private GameObject _cardDetailPrefab;
		#endregion

		#region const
		private static readonly string _FreeGachaName = "Free";
		private static readonly string _PaidGachaName = "Paid";
		#endregion

		#region field
		private GachaSceneController _gachaSceneController;

		private GachaDetailContainer _gachaDetailContainer;

		/// <summary>
		/// Held as a GuardInt, and the property below converts it to and from int.
		/// </summary>
		private GuardInt _selectedTimes = new GuardInt();

		#endregion

		#region property
		public int SelectedTimes {
			get { return _selectedTimes; }
			set { _selectedTimes.Value = value; }
		}

		/// <summary>
		/// Only the paid build path sets this; the free path leaves whatever value it already held.
		/// </summary>
		public GachaProduct SelectedGachaProduct { get; set; }

		public GachaProduct.GachaResourceType SelectedGachaResourceType { get; set; }
		#endregion

		#region public
		public void Initialize(GachaSceneController controller) {
			this._gachaSceneController = controller;
		}

		#region DustGacha
		/// <summary>
		/// The returned Subject emits one Unit and then completes when the coroutine ends. The
		/// coroutine yields on its first frame, so subscribing right after this call still sees
		/// both events.
		/// </summary>
		public IObservable<Unit> BuildFreeGachaPage(Action<GachaDetailContainer.Button> onClickButtons) {
			var observable = new Subject<Unit>();
			StartCoroutine(this._BuildFreeGachaPage(observable, onClickButtons));
			return observable;
		}

		private IEnumerator _BuildFreeGachaPage(Subject<Unit> subject, Action<GachaDetailContainer.Button> onClickButtons) {
			var gachaHallModel = this._gachaSceneController.CurrentGachaHallModel;

			// Each yield return null puts prefab loading, activation and container building in
			// separate frames.
			yield return null;

			var detailObject = this._CreateGachaDetailObject(true);

			yield return null;

			detailObject.SetActive(true);

			// ガチャの詳細画面コンテナのビルド
			this._gachaDetailContainer = this._BuildFreeGachaDetailContainer(gachaHallModel, detailObject.transform, onClickButtons);

			// ギミック開始
			this._gachaDetailContainer.Open();

			yield return null;

			// チュートリアル
			this._gachaSceneController
				.CheckAndShowTutorial(TutorialManager.TutorialKey.GachaDust, TutorialEventTrigger.GachaDustFirstLanding);

			// Signalled only after the tutorial check, so the caller's continuation runs after the
			// tutorial has been requested.
			subject.OnNext(Unit.Default);
			subject.OnCompleted();
		}
		#endregion

		#region GemGacha
		public IObservable<Unit> BuildPaidGachaPage(Action<GachaDetailContainer.Button> onClickButtons) {
			var observable = new Subject<Unit>();
			this.StartCoroutine(this._BuildPaidGachaPage(observable, onClickButtons));
			return observable;
		}

		public IEnumerator _BuildPaidGachaPage(Subject<Unit> subject, Action<GachaDetailContainer.Button> onClickButtons) {
			var gachaHallModel = this._gachaSceneController.CurrentGachaHallModel;

			yield return null;

			var detailObject = this._CreateGachaDetailObject(false);

			yield return null;

			detailObject.SetActive(true);

			// ガチャの詳細画面コンテナのビルド
			this._gachaDetailContainer = this._BuildPaidGachaGachaDetailContainer(gachaHallModel, detailObject.transform, onClickButtons);

			// ガチャ情報エリアクリック時のプロダクト一覧表示
			this._gachaDetailContainer.SetGemPossessionTappedCallback(() => {
				// Returns early when the access-denied modal for purchases was shown.
				if( this._gachaSceneController.ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PURCHASE") ) return;
				// Runs the recovery check for aborted purchase transactions first. The product
				// list window opens only when that check reports none, and the callback passed to
				// it switches to the Gacha scene.
				Observable.ReturnUnit()
					.SelectMany( _ => this._gachaSceneController.PurchaseController.StartRecoverCheckProcess( this._gachaSceneController.GemErrorModalWindow.CachedTransform.parent ) )
					.Subscribe(
						hasAbortedTransaction => {
							if( !hasAbortedTransaction ) {
								this._gachaSceneController.PurchaseController.ShowProductListWindow( this._gachaSceneController.GemErrorModalWindow.CachedTransform.parent, () => {
									Common.SceneSwitcher.SwitchScene( Scenes.Gacha );
								} );
							}
						}
					);
			} );

			// ギミック開始
			this._gachaDetailContainer.Open();

			yield return null;

			// チュートリアル
			this._gachaSceneController
				.CheckAndShowTutorial(TutorialManager.TutorialKey.GachaGem, TutorialEventTrigger.GachaGemFirstLanding);

			subject.OnNext(Unit.Default);
			subject.OnCompleted();
		}
		#endregion

		/// <summary>
		/// Needs a page built earlier, since only the build coroutines set _gachaDetailContainer.
		/// </summary>
		public void DestroyPage() {
			Destroy(this._gachaDetailContainer.transform.gameObject);
		}
		#endregion

		#region private
		private GameObject _CreateGachaDetailObject(bool isDustGacha) {
			// With isDustGacha true the path is "Gacha/GachaDetailFree.prefab"; otherwise it is
			// "Gacha/GachaDetailPaid.prefab".
			var prefabPath = string.Format("Gacha/GachaDetail{0}.prefab", (isDustGacha ? _FreeGachaName : _PaidGachaName));
			var gachaContainerPrefab = ResourceManager.Instance.Load<GameObject>(prefabPath, true);
			MANA_ASSERT.IsNotNull(gachaContainerPrefab, string.Format("Prefab[{0}]がありません", prefabPath));

			// GachaDetailコンテナの表示.
			var gachaDetailObject = CommonUITools.SpawnPrefab(gachaContainerPrefab, this._detailParent);
			return gachaDetailObject;
		}

		/// <summary>
		/// Expects a GachaFreeDetailContainer on the spawned root. After the shared build, it
		/// enables the execute button only when the user profile service reports that a gacha can
		/// be executed.
		/// </summary>
		private GachaFreeDetailContainer _BuildFreeGachaDetailContainer(GachaHallModel gachaHallModel, Transform detailTransform, Action<GachaDetailContainer.Button> onClickButtons) {
			var freeGachaDetailContainer = detailTransform.GetComponent<GachaFreeDetailContainer>();
			var gachaProduct = this._gachaSceneController.GetGachaProduct(gachaHallModel);

			// 共通部分の組み立て
			this._BuildGachaDetailContainer(
				gachaHallModel.ID,
				gachaProduct,
				freeGachaDetailContainer,
				onClickButtons,
				isDustGacha: true
			);

			// ダストガチャまわりの部分の組み立て
			var isExecutable = this._gachaSceneController.GachaServiceManager.UserProfileService.CanExecuteGacha();
			freeGachaDetailContainer.SetExecuteButtonEnabled(isExecutable);

			return freeGachaDetailContainer;
		}

		/// <summary>
		/// Stores the hall's product in SelectedGachaProduct before the shared build. It then fills
		/// the info area with the user's gem, coin and this hall's ticket counts, next to the
		/// product's price, discount type and remaining buy limit.
		/// </summary>
		private GachaDetailContainer _BuildPaidGachaGachaDetailContainer(GachaHallModel gachaHallModel, Transform detailTransform, Action<GachaDetailContainer.Button> onClickButtons) {
			var paidGachaDetailContainer = detailTransform.GetComponent<GachaDetailContainer>();

			// 選択したガチャプロダクト情報の計算
			this.SelectedGachaProduct = this._gachaSceneController.GetGachaProduct(gachaHallModel);
			// 共通部分の組み立て
			this._BuildGachaDetailContainer(
				gachaHallModel.ID,
				this.SelectedGachaProduct,
				paidGachaDetailContainer,
				onClickButtons,
				isDustGacha: false
			);

			paidGachaDetailContainer.SetInfo(
				this._gachaSceneController.GachaServiceManager.GetUserGem(),
				this._gachaSceneController.GachaServiceManager.GetUserCoin(),
				this._gachaSceneController.GachaServiceManager.GetUserTicket(gachaHallModel.ID),
				gachaHallModel.ID,
				this.SelectedGachaProduct.Price,
				this.SelectedGachaProduct.GachaDiscountType,
				gachaHallModel.PayableResourceType,
				this.SelectedGachaProduct.GetRemainBuyLimit(),
				gachaHallModel.GemOnlyGachaDescriptionTitle,
				gachaHallModel.GemOnlyGachaDescriptionBody
			);

			return paidGachaDetailContainer;
		}

		/// <summary>
		/// Re-reads the hall model from the repository by ID, so the container is initialized from
		/// repository data rather than from the caller's instance.
		/// </summary>
		private void _BuildGachaDetailContainer(uint gachaHallId, GachaProduct gachaProduct, GachaDetailContainer detailContainer, Action<GachaDetailContainer.Button> onClickButtons, bool isDustGacha = true) {
			// ガチャ詳細コンテナの組み立て
			var gachaHallModel = this._gachaSceneController.GachaServiceManager.GachaHallRepository.CreateById(gachaHallId);
			detailContainer.Initialize(gachaHallModel);
			var closeTime = gachaProduct.ClosedAt;
			// For a rank-up sale gacha whose time-limited sale is active, the countdown uses
			// whichever time ends first. For example, with the product closing at 2000 and the
			// sale at 1500, closeTime becomes 1500.
			if (gachaHallModel.IsRankUpSaleGacha() && this._gachaSceneController.IsEnableTimeLimitedSaleGacha(gachaHallModel.ID)) {
				// ランクアップガチャかつタイムセール中だった場合は、closeTimeをタイムセールの終了時刻に修正する.
				TeldaRel.UnixTime timeLimitedSaleCloseTime = this._gachaSceneController.GetTimeLimitedSaleGachaCloseUnixTime(gachaHallModel.ID);
				closeTime = timeLimitedSaleCloseTime < closeTime ? timeLimitedSaleCloseTime : closeTime;
			}
			detailContainer.touchHandler = onClickButtons;
			detailContainer.SetImageLanguage(GameSingleton<LocalizationManager>.Instance.Language);
			detailContainer.SetRemainTime(this._gachaSceneController.GetRemainTime(closeTime));

			// The ticket period caution uses the product's own ClosedAt, not the possibly
			// shortened closeTime.
			if (!isDustGacha) {
				//PT系ガチャのみ注意書きを表示する
				detailContainer.SetTicketPeriodCaution(gachaProduct.ClosedAt);
			}

			// 目玉カード一覧作成
			var repository = this._gachaSceneController.GachaServiceManager.GachaFeatureCardRepository; // 選択したガチャの目玉カード情報
			// Featured cards are added in ascending DispOrder.
			var list = repository.CreateByGachaHallId(gachaHallId)
				.OrderBy(gachaFeatureCardModel => gachaFeatureCardModel.DispOrder)
				.ToList();

			// 目玉カード一覧クリエイト
			list.ForEach(gachaFeatureCardModel => {

				//カード情報作成
				var cardInfo = CardInfo.Create(gachaFeatureCardModel.CardId);
				// Each featured card gets a fresh container instance at the origin with the card
				// detail spawned inside it, and the container is what AddFeatureCard receives.
				var detailObject = Instantiate(this._cardDetailContainerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				var cardDetail = CommonUITools.SpawnPrefab<CardDetailCommon>(this._cardDetailPrefab, detailObject.transform);

				Action openSkillDetail = () =>
					this._gachaSceneController.ModalWindowManager.Get<SkillDetailModalWindow>().Show(cardInfo);

				// Cards with a referrer description open the skill detail modal from both the
				// whole card area and the description area. Other cards only clear the touch guard
				// when tapped.
				if (cardInfo.HasReferrerDescription) {
					cardDetail.onWholeCardAreaClicked += openSkillDetail;
					cardDetail.onDescriptionAreaClicked += openSkillDetail;
				} else {
					cardDetail.onWholeCardAreaClicked += () => {
						TouchGuardManager.Instance.Clear();
					};
				}
				cardDetail.SetCard(cardInfo, ResourceManager.TextureType.Card, true);

				//コメントを作成
				var comment = string.IsNullOrEmpty(gachaFeatureCardModel.Comment)
					? string.Empty
					: LocalizationManager.Instance.GetText(gachaFeatureCardModel.Comment);

				// The comment is empty when the card's Comment key is null or empty; otherwise it
				// is the localized text for that key.
				detailContainer.AddFeatureCard(detailObject, comment);
			});
		}
		#endregion
	}
}
