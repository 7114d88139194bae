/*
 * Central scene object for the gacha screen: it builds the gacha service manager, hands itself to
 * each sub-controller during Initialize, and exposes them so they can reach one another through
 * this instance. It holds the shared state of the screen, namely the hall and product lists, the
 * selected hall, the draw result and the user profile. GetGachaProduct picks which product a hall
 * currently offers, and the sale, free and remaining-time helpers answer questions about the
 * selected hall or the product picked in the detail controller. It also runs the gem shortage
 * window, the legal web page, and the access-denied alert shown before purchases.
 */
#region

using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.GameComponent.Tutorial;
using Mana.Model.Card;
using Mana.Model.Gacha;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.Gacha;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using TeldaRel;
using Mana.GameComponent.Colosseum.UI.DeckSelect;

#endregion

namespace Mana.GameComponent.Gacha.Controller
{
	public class GachaSceneController : SceneSingleton<GachaSceneController>
	{
		[SerializeField]
		private GachaBgContainer _gachaBgContainer;
		[SerializeField]
		private GachaSelectFooter _gachaSelectFooter;
		[SerializeField]
		private GachaHeaderContainer _gachaHeaderContainer;
		[SerializeField]
		private GemErrorModalWindow _gemErrorModalWindow;
		[SerializeField]
		private GachaConfirmModalWindow _gachaConfirmModalWindow;
		[SerializeField]
		private GachaShowcaseController _gachaShowcaseController;
		[SerializeField]
		private GachaDetailController _gachaDetailController;
		[SerializeField]
		private GachaCardLotListController _gachaCardLotListController;
		[SerializeField]
		private GachaLotController _gachaLotController;
		[SerializeField]
		private GachaAnimationController _gachaAnimationController;
		[SerializeField]
		private GachaResultController _gachaResultController;
		[SerializeField]
		private TutorialInputNameController _tutorialInputNameController;
		[SerializeField]
		private CommonTutorialController _tutorialController;
		[SerializeField]
		private PowerGemPurchaseController _purchaseController;
		[SerializeField]
		private GameObject _commonCardDetailModalWindowPrefab;
		[SerializeField]
		private GameObject _commonModalWindowPrefab;
		[SerializeField]
		private Transform _modalCanvas;
		[SerializeField]
		private ModalWindowManager _modalWindowManager;

		/// <summary>
		/// Created in Initialize; null until then, so every repository lookup below needs
		/// Initialize to have run first.
		/// </summary>
		private GachaServiceManager _gachaServiceManager;

		public GachaSelectFooter GachaSelectFooter
		{
			get { return _gachaSelectFooter; }
		}
		public GachaHeaderContainer GachaHeader
		{
			get { return _gachaHeaderContainer; }
		}
		public GachaBgContainer GachaBgContainer
		{
			get { return _gachaBgContainer; }
		}
		public GemErrorModalWindow GemErrorModalWindow
		{
			get { return _gemErrorModalWindow; }
		}
		public GachaConfirmModalWindow GachaConfirmModalWindow
		{
			get { return _gachaConfirmModalWindow; }
		}
		public GachaShowcaseController GachaShowcaseController
		{
			get { return _gachaShowcaseController; }
		}
		public GachaDetailController GachaDetailController
		{
			get { return _gachaDetailController; }
		}
		public GachaCardLotListController GachaCardLotListController
		{
			get { return _gachaCardLotListController; }
		}
		public GachaLotController GachaLotController
		{
			get { return _gachaLotController; }
		}
		public GachaAnimationController GachaAnimationController
		{
			get { return _gachaAnimationController; }
		}
		public GachaResultController GachaResultController
		{
			get { return _gachaResultController; }
		}
		public TutorialInputNameController TutorialInputNameController
		{
			get { return _tutorialInputNameController; }
		}
		public CommonTutorialController TutorialController
		{
			get { return _tutorialController; }
		}
		public PowerGemPurchaseController PurchaseController
		{
			get { return _purchaseController; }
		}
		public ModalWindowManager ModalWindowManager
		{
			get { return _modalWindowManager; }
		}
		public GachaServiceManager GachaServiceManager
		{
			get { return _gachaServiceManager; }
		}
		/// <summary>
		/// Starts empty and is replaced, not filled, by SetGachaHallList; SelectedBanner searches
		/// this list.
		/// </summary>
		private List<GachaHallModel> _gachaHallList = new List<GachaHallModel>();
		private List<GachaProduct> _gachaProductList = new List<GachaProduct>();

        private SakashoWebView _webView = new SakashoWebView();

        public void Initialize()
		{
            // The service manager must exist before UserProfile is built, because the profile
            // comes from its UserProfileService.
            _gachaServiceManager = new GachaServiceManager();
			_gachaServiceManager.Initialize();

			UserProfile = _gachaServiceManager.UserProfileService.CreateCurrentUserProfile();

			_gachaBgContainer.Initialize();
			// Each sub-controller receives this instance, so its own setup can read the other
			// controllers and the shared lists through it.
			_gachaShowcaseController.Initialize(this);
			_gachaDetailController.Initialize(this);
			_gachaCardLotListController.Initialize(this);
			_gachaLotController.Initialize(this);
			_gachaAnimationController.Initialize(this);
			_gachaResultController.Initialize(this);
			_purchaseController.Initialize();
			_gemErrorModalWindow.touchHandler = _OnClickGemErrorModalWindow;
			// The scene parameter is fetched once here and kept in _sceneParam; SceneParam returns
			// this stored copy.
			this._sceneParam = SceneSwitcher.GetAndDestroyParam<GachaSceneParam>();

			const uint tutorialAnimationId = 6;
			var repo = new TutorialBattleAnimationRepository(MasterContextMap.Default);
			List<TutorialBattleAnimationModel> list = repo.CreateByAnimationId(tutorialAnimationId);
			// The tutorial controller is loaded with the animation rows the repository returns for
			// this id, before any CheckAndShowTutorial call can show them.
			_tutorialController.Initialize(list);

			GachaHeader.Initialize();
            _webView.Initialize();
            _modalWindowManager.Initialize();
        }

		/// <summary>
		/// チュートリアル再生するタイミングで呼び出す(ただし、チュートリアルが開始された場合だけ
		/// ガチャ画面において、指定したキー、タイミングでチュートリアルを表示する)
		/// </summary>
		/// <param name="tutorialKey">チュートリアルキー</param>
		/// <param name="trigger">トリガー</param>
		public void CheckAndShowTutorial(TutorialManager.TutorialKey tutorialKey, TutorialEventTrigger trigger)
		{
			// The key is marked complete right after showing, so each tutorial appears at most
			// once; later calls with the same key do nothing.
			if (!TutorialManager.Instance.IsFinished(tutorialKey))
			{
				TutorialController.ShowTutorial(trigger);
				TutorialManager.Instance.CompleteTutorial(tutorialKey);
			}
		}

		public void SetGachaHallList(List<GachaHallModel> gachaHallList)
		{
			// Stores the caller's list reference as is, so later changes the caller makes to that
			// list are seen here.
			_gachaHallList = gachaHallList;	 
		}

		public void SetGachaProductList(List<GachaProduct> gachaProductList)
		{
			_gachaProductList= gachaProductList;
		}

		/// <summary>
		/// Threshold in days used by GetRemainTime: any remaining span of 365 days or more shows
		/// the no-limit text instead of a count.
		/// </summary>
		private static readonly int _INFINITE_DAY = 365;

		public List<GachaHallModel> GachaHallList
		{
			get { return _gachaHallList; }
		}

		public List<GachaProduct> GachaProductList
		{
			get { return _gachaProductList; }
		}

		/// <summary>
		/// Tries the product kinds in a fixed order and returns the first that is usable for the
		/// hall: first-time-only if never bought, once-a-day-within-a-month if the user registered
		/// within 30 days and can draw today, once-a-day if it can be drawn today, a limited
		/// non-discount product still under its buy limit, then an unlimited non-discount product.
		/// Returns null if none match. Within each kind, the first match in list order wins.
		/// </summary>
		public GachaProduct GetGachaProduct(GachaHallModel gachaHallModel)
		{
			// 初回限定の無料ガチャ確認
			GachaProduct firstTimeGacha = GachaProductList.FirstOrDefault(a =>a.GachaDiscountType == GachaProduct.DiscountType.FirstTimeOnly &&
                a.BoughtQuantity == 0 && a.GachaHallId == gachaHallModel.ID);
			if (firstTimeGacha != null) {
				return firstTimeGacha;
			}
            // 登録から1か月以内の1日1回ガチャ確認
            GachaProduct onceADayWithinOneMonthGacha = GachaProductList.FirstOrDefault(a =>a.GachaDiscountType == GachaProduct.DiscountType.OnceADayWithinOneMonth
                && a.GachaHallId == gachaHallModel.ID);
			if (onceADayWithinOneMonthGacha != null)
			{
				var checkDay = TimeSpan.FromDays(30);
				// 登録から30日以内ならこのガチャを返す
				if (UserProfile.UserProfileModel.IsCurrentTimeWithinTimeSpanFromRegisteredDateTime(checkDay))
				{
					// 本日まだ引いていないか確認
					UserExecutedGachaModel userExecutedGacha = GachaServiceManager.UserExecutedGachaRepository.CreateByGachaHallId(gachaHallModel.ID);
					// A missing execution record means the hall was never drawn, which counts as
					// still drawable today.
					if (userExecutedGacha == null || userExecutedGacha.CanExecuteGacha())
					{
						return onceADayWithinOneMonthGacha;
					}
				}
            }
            // 1日1回ガチャの確認
            GachaProduct onceADayGacha = GachaProductList.FirstOrDefault(a => a.GachaDiscountType == GachaProduct.DiscountType.OnceADay && a.GachaHallId == gachaHallModel.ID);
            if(onceADayGacha != null)
            {
                // Same check as the monthly case, but with no registration-date condition.
                UserExecutedGachaModel userExecutedGacha = GachaServiceManager.UserExecutedGachaRepository.CreateByGachaHallId(gachaHallModel.ID);
                if(userExecutedGacha == null || userExecutedGacha.CanExecuteGacha())
                {
                    return onceADayGacha;
                }
            }

			// 購入回数が超えておらず、割引対象じゃないガチャの確認
			GachaProduct notReachedBuyLimitGacha = GachaProductList.FirstOrDefault(a =>a.GachaDiscountType == GachaProduct.DiscountType.Undef &&
                a.BuyLimit > 0 && !a.IsReachedBuyLimit() && a.GachaHallId == gachaHallModel.ID);
			if (notReachedBuyLimitGacha != null)
			{
				return notReachedBuyLimitGacha;
			}

			// 割引対象外のガチャの確認(基本的に宝石ガチャ)
			return GachaProductList.FirstOrDefault(a =>a.GachaDiscountType == GachaProduct.DiscountType.Undef && 
                a.BuyLimit == 0 && a.GachaHallId == gachaHallModel.ID);
        }

		public GachaHallModel CurrentGachaHallModel
		{
			get { return _currentGachaHallModel; }
		}

		public void SetHeaderDisp(bool active)
		{
			_gachaHeaderContainer.CachedGameObject.SetActive(active);
		}

		private GachaHallModel _currentGachaHallModel;

		public void SelectedBanner(uint gachaHallId)
		{
			// With an empty list the previous selection is kept; otherwise an id with no match
			// sets the selection to null.
			if (_gachaHallList.Count == 0)
			{
				return;
			}
			_currentGachaHallModel = _gachaHallList.FirstOrDefault(gacha => gacha.ID == gachaHallId);
		}

		public bool IsCurrentGachaFree()
		{
			GachaProduct gachaProduct = GetGachaProduct(CurrentGachaHallModel);
			if (gachaProduct == null)
			{
				// A hall with no usable product is reported as not free.
				return false;
			}
			return gachaProduct.IsFree;
		}

		public bool IsCurrentGachaRankUpSale()
		{
			return _currentGachaHallModel.IsRankUpSaleGacha();
		}

		public bool IsEnableTimeLimitedSaleGacha(uint gachaHallId)
		{
			UserTimeLimitedSaleGachaModel userTimeLimitedSaleGacha =
				GachaServiceManager.UserTimeLimitedSaleGachaRepository.CreateByGachaHallId(gachaHallId);
			if (userTimeLimitedSaleGacha == null)
			{
				// No sale record for the hall means the time-limited sale is off.
				return false;
			}

			return userTimeLimitedSaleGacha.IsEnableTimeLimitedSaleGacha();
		}

		public bool IsCurrentGachaTimeLimitedSaleEnable()
		{
			return IsEnableTimeLimitedSaleGacha(_currentGachaHallModel.ID);
		}

		public UnixTime GetTimeLimitedSaleGachaCloseUnixTime(uint gachaHallId)
		{
			UserTimeLimitedSaleGachaModel userTimeLimitedSaleGacha =
				GachaServiceManager.UserTimeLimitedSaleGachaRepository.CreateByGachaHallId(gachaHallId);
			if (userTimeLimitedSaleGacha == null)
			{
				// Zero Unix time is returned when the hall has no sale record.
				return new UnixTime(0L);
			}

			return userTimeLimitedSaleGacha.GetTimeLimitedSaleCloseUnixTime();
		}

		public UnixTime GetCurrentGachaTimeLimitedSaleCloseUnixTime()
		{
			return GetTimeLimitedSaleGachaCloseUnixTime(_currentGachaHallModel.ID);
		}

		public bool IsSelectedGachaOnceADayByGem()
		{
			// Reads the product and payment type currently chosen in the detail controller, not
			// the selected hall.
			GachaProduct gachaProduct = this.GachaDetailController.SelectedGachaProduct;
			if (gachaProduct == null)
			{
				return false;
			}

			GachaProduct.GachaResourceType resourceType = this.GachaDetailController.SelectedGachaResourceType;
			bool isOnceADay = gachaProduct.GachaDiscountType == GachaProduct.DiscountType.OnceADay;
			bool isOnceADayWithinOneMonth = gachaProduct.GachaDiscountType == GachaProduct.DiscountType.OnceADayWithinOneMonth;
			bool isGemType = resourceType == GachaProduct.GachaResourceType.Gem;

			// Both daily kinds count; for example a OnceADayWithinOneMonth product paid by Gem
			// returns true, the same product paid another way returns false.
			return (isOnceADay || isOnceADayWithinOneMonth) && isGemType;
		}

		public bool IsSelectedGachaReachedBuyLimit()
		{
			GachaProduct gachaProduct = this.GachaDetailController.SelectedGachaProduct;
			if (gachaProduct == null)
			{
				return false;
			}
			return gachaProduct.IsReachedBuyLimit();
		}

		public void ShowGemErrorModalWindow()
		{
			uint hasGemCount = (uint)GachaServiceManager.GetUserGem();
			// Shortfall is price minus held gems in uint; for example a price of 300 with 120 gems
			// held shows 180 missing.
			uint lackingGemAmount = this.GachaDetailController.SelectedGachaProduct.Price - hasGemCount;

			GemErrorModalWindow.Show(hasGemCount, lackingGemAmount);
		}

		/// <summary>
		/// The gem shortage window's buttons: OK opens the gem products (the scene opens again after a purchase),
		/// Cancel closes it, the legal button opens the legal notice.
		/// </summary>
		private void _OnClickGemErrorModalWindow(GachaModalWindow.Button button)
		{
			switch (button)
			{
			case GachaModalWindow.Button.Ok:
				GemErrorModalWindow.Hide();
				// When purchases are blocked the alert is shown instead and the product list never
				// opens.
				if (ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PURCHASE"))
				{
					break;
				}
				// The product list opens under the same parent as the shortage window; the
				// callback reloads the gacha scene.
				_purchaseController.ShowProductListWindow(GemErrorModalWindow.CachedTransform.parent, () => SceneSwitcher.SwitchScene(Scenes.Gacha));
				break;

			case GachaModalWindow.Button.Cancel:
				GemErrorModalWindow.Hide();
				break;

			case GachaModalWindow.Button.Leagal:
				ShowLeagalModalWindow();
				break;
			}
		}

		public void ShowLeagalModalWindow()
        {
            var throttleTimeSpan = TimeSpan.FromSeconds(0.5);    // HTTPリクエストを連続で送らないように少し間を置く
            var unit = Observable.ReturnUnit();

            // Opens the support site page for the legal target once, with a half-second throttle
            // on the stream; the subscription is disposed with this component.
            unit
                .ThrottleFirst(throttleTimeSpan)
                .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.TokushoHo, string.Empty))
                .Subscribe()
				.AddTo(this);
        }

		GachaModalWindow _backendModalWindow;

		public void RecoverModalWindow()
        {
            // Reactivates the stored window once and clears it, so a second call does nothing.
            if(_backendModalWindow != null) {
                _backendModalWindow.Active(true);
                _backendModalWindow = null;
            }
        }

		public bool IsNewCard(uint cardId)
		{
			// The card must appear in the current result inventories; First throws
			// InvalidOperationException when no inventory has that item id.
			return GachaResult.Inventories.First(inventory => inventory.ItemId == cardId).IsNew;
		}

        public string GetRemainTime(UnixTime closedAt)
        {
            var currentJSTTime = TimeManager.Instance.GetCurrentJSTTime();
            // Both times are compared in JST, so the remaining span is independent of the device
            // time zone.
            TimeSpan remainTimeSpan = TimeManager.Instance.GetJSTTime(closedAt.ToDateTime().ToUniversalTime()) - currentJSTTime;

            var textType = TextType.GACHA_SCENE_REMAIN_TIME_MINUTE;
            // The default is the minutes component of the span, not the total; 2 hours 15 minutes
            // still reaches the hour branch below.
            var amount = remainTimeSpan.Minutes;

            // Returns empty once the close time has passed or is reached exactly.
            if (remainTimeSpan.TotalSeconds <= 0)
            {
                return string.Empty;
            }
            else if (remainTimeSpan.Days >= _INFINITE_DAY)
            {
                textType = TextType.GACHA_SCENE_REMAIN_TIME_NONE;
            }
            else if (_INFINITE_DAY > remainTimeSpan.Days && remainTimeSpan.Days > 0)
            {
                textType = TextType.GACHA_SCENE_REMAIN_TIME_DAY;
                amount = remainTimeSpan.Days;    
            }
            else if (remainTimeSpan.Hours > 0)
            {
                textType = TextType.GACHA_SCENE_REMAIN_TIME_HOUR;
                amount = remainTimeSpan.Hours;
            }
            return LocalizationManager.Instance.GetText(textType.ToString(), amount);
        }

        /// <summary>
        /// Member names are passed through ToString as localization keys, so renaming a member
        /// changes the text that is looked up.
        /// </summary>
        private enum TextType {
            GACHA_SCENE_REMAIN_TIME_MINUTE,
            GACHA_SCENE_REMAIN_TIME_NONE,
            GACHA_SCENE_REMAIN_TIME_DAY,
            GACHA_SCENE_REMAIN_TIME_HOUR,
        }

        public GachaResult GachaResult
        {
            get; set;
        }

        public List<CardInfo> ResultCardInfoList
        {
            get; set;
        }

        public UserProfile UserProfile
		{
			// Assigned only in Initialize.
			get; private set;
		}

		/// <summary>
		/// BAN対象プレフィックスであれば、モーダルを表示する
		/// </summary>
		/// <returns>ban対象プレフィックスの場合、true</returns>
		public bool ShowAccessDeniedModalIfNeeded(string prefix)
		{
			var repo = new VariousRepository();
			string banFlag = repo.Value(prefix);
			// Only the exact value "NO" lets the action through; any other value, including an
			// empty or missing one, shows the alert and returns true.
			if (banFlag == "NO")
			{
				// 対象外
				return false;
			}
			string languageString = LocalizationManager.Instance.GetCurrentLanguageString();
			var window = CommonUITools.SpawnPrefab<CommonModalWindow>(_commonModalWindowPrefab, _modalCanvas, true);
			window.Initialize();
			// Title and body keys are built from the prefix and current language, for example
			// prefix plus "_TITLE_" plus the language string; the window's Hide is passed as the
			// close action.
			window.Show(repo.Value(prefix + "_TITLE_" + languageString), repo.Value(prefix + "_BODY_" + languageString),
				CommonModalWindow.ModalType.Alert,
                CommonModalWindow.BodyTextAreaSize.Small,
                window.Hide);
			return true;
		}

		public GachaSceneParam SceneParam
		{
			get
			{
				// Null until Initialize has fetched the parameter.
				return _sceneParam;
			}
		}

        public GameObject CommonCardDetailModalWindowPrefab
        {
            get { return _commonCardDetailModalWindowPrefab; }
        }

        private GachaSceneParam _sceneParam;
    }
}
