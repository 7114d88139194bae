/*
 * Runs the main menu screen: Initialize wires the header, footer, present box, option menu,
 * mission and banner widgets to their handlers, and CheckProcess then runs the startup checks one
 * after another, from battle results through review prompts. A private state field gates the
 * footer and present box: it starts as CheckLoginBonus and becomes Default only when the whole
 * CheckProcess chain has emitted, so those buttons do little until startup finishes. The
 * navigation handlers switch scenes, and the PvP and purchase paths first read a flag from the
 * various repository and show an alert instead when access is denied. Two static flags keep their
 * values across instances of this component.
 */
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Tutorial;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Banner;
using Mana.GameComponent.Common.UI.Broadcast;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Mission.Controller;
using Mana.Library;
using Mana.Library.Animation;
using Mana.MasterContext;
using Mana.Model;
using Mana.Model.Gacha;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.SceneParameter;
using Mana.Model.Story;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.Service.Colosseum;
using Mana.Service.Mission.MissionChecker;
using Mana.Service.Gacha;
using PreferenceAccessor;
using UniRx;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Framework.GameApplication;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Mission;
using Mana.Model.PlayerData;
using Mana.Service.Profile;
using Object = UnityEngine.Object;

namespace Mana.GameComponent.MainMenu.Controller
{
	public class MainMenuTransitionController : GameBehaviour
	{
	    [SerializeField] private LoginBonusController _loginBonusController;
	    [SerializeField] private MissionAchievementController _missionAchievementController;
	    [SerializeField] private InformationController _informationController;
	    [SerializeField] private ColosseumResultController _colosseumResultController;

	    [SerializeField] private OptionMenuModalWindow _optionMenuModalWindow;
	    [SerializeField] private MainMenuFooterButton _mainMenuFooterButton;

	    [SerializeField] private PresentBoxModalWindow _presentBoxModalWindow;
	    [SerializeField] private PresentBoxButton _presentBoxButton;

	    [SerializeField] private MainItemContainer _mainItemContainer;
	    [SerializeField] private CanvasGroup       _frontButtonContainerCanvasGroup;
	    
	    [SerializeField] private BannerContainer _bannerContainer;

	    [SerializeField] private MainMenuHeader _mainMenuHeader;

	    [SerializeField] private MissionButton _missionButton;

	    [SerializeField] private GameObject _gachaNewBadgeObject;

	    [SerializeField] private Transform       _screenModalCanvasTransform;
	    [SerializeField] private GameObject      _commonModalWindow;
	    [SerializeField] private AnimatorHandler _inAnimationAnimatorHandler;
	    [SerializeField] private Canvas          _frontCanvas;
	    [SerializeField] private Canvas          _backgroundCanvas;
	    [SerializeField] private Canvas          _mainItemCanvas;
	    [SerializeField] private MissionController _missionController;
	    [SerializeField] private InductionModalController _inductionModalController;

	    /// <summary>
	    /// Static, so once the in-animation has finished, ShowInAnimation returns at once for this
	    /// and any later instance.
	    /// </summary>
	    private static bool _inAnimationPlayed = false;

	    private MainMenuSceneController   _rootController;
	    /// <summary>
	    /// Starts as CheckLoginBonus in Initialize, becomes Default at the end of CheckProcess, and
	    /// moves to OptionMenu or PresentBox through the Show methods.
	    /// </summary>
	    private _State                    _currentState;
	    /// <summary>
	    /// Handle returned by PushBackKey when the present box opens; HidePresentBox hands it to
	    /// RemoveIfContains and keeps what that returns.
	    /// </summary>
	    private uint                      _backKeySeq;
	    private BattleResultChecker       _battleResultChecker;
	    private VariousRepository         _variousRepository;
	    private RankMatchService          _rankMatchService;
	    private StoryWorldRepository      _storyWorldRepository;
	    private UserStoryProgressRepository _userStoryProgressRepository;
	    private GachaServiceManager       _gachaServiceManager;

	    /// <summary>
	    /// Static and only ever cleared in the shown code: once set to false during the main menu
	    /// tutorial, the information check is skipped by every later CheckProcess run.
	    /// </summary>
	    private static bool _shouldShowInformation = true;

	    /// <summary>
	    /// Captured once in Initialize as JST time and reused for the user rank and the battle
	    /// result checker.
	    /// </summary>
	    public DateTime CurrentDateTime { get; private set; }

        public void Initialize(MainMenuSceneController rootController)
		{
			// Registered first so the Back key on the bare main menu opens the quit dialog.
			GameSingleton<Common.UI.BackKey.BackKeyManager>.Instance.SetBaseBackKey(_ShowAppQuitWindow);

			_mainItemContainer.Initilize();

			CurrentDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
		    _rootController = rootController;

			_informationController.Initialize();
			_missionAchievementController.Initialize();
			// This callback re-enables the three canvases that OnClickMissionButton hides when the
			// mission page opens.
			_missionController.Initialize(() => {
		    _frontCanvas.enabled = true;
		    _backgroundCanvas.enabled = true;
			_mainItemCanvas.enabled = true;
			}, rootController.ModalWindowManager);
	        _inductionModalController.Initialize();

            _mainMenuHeader.Initialize(_rootController.ServiceManager.UserProfileService.CreateCurrentUserProfile(),
                _rootController.ServiceManager.UserProfileService.CreateCurrentUserRank(CurrentDateTime),
                _rootController.ServiceManager.UserVirtualCurrencyRepository.Get(100u));
            // Every virtual currency update event refreshes the header with a fresh profile and
            // the currency model carried by the event.
            MIDEFEN.DomainEvents.DomainEvents.RegisterCallback<IUpdatedVirtualCurrencyEvent>(e =>
            {
                _mainMenuHeader.UpdateData(_rootController.ServiceManager.UserProfileService.CreateCurrentUserProfile(),
                    e.UserVirtualCurrencyModel);
            });

            _mainMenuHeader.onGemPurchaseClicked += _ShowPurchaseModal;

            _rootController.PresentBoxController.AddObserver(_mainMenuHeader);

            _mainMenuFooterButton.Initialize();
            _mainMenuFooterButton.onMainMenuFooterButtonClicked += OnFooterClicked;
            _presentBoxButton.Initialize();
            _presentBoxButton.onClickPresentBoxButton           += ShowPresentBox;

	        // Closing only deactivates the window object; header, footer and state are restored
	        // separately by HidePresentBox.
	        _presentBoxModalWindow.onClosed += () => _presentBoxModalWindow.CachedGameObject.SetActive(false);

	        _missionButton.Initialize();
	        _missionButton.onClickMissionButton += OnClickMissionButton;

		    _rootController.PushNotificationController.onOSServiceDisabledError += _optionMenuModalWindow.OnOSServiceDisabledError;

		    _optionMenuModalWindow.onPushNotificationChanged    += isOn => _rootController.PushNotificationController.SwitchPushNotificationSettings(isOn);
		    _optionMenuModalWindow.onBroadcastChanged           += isOn => GameSingleton<BroadcastManager>.Instance.ChangeBroadcastMenuSettings(isOn);
		    _optionMenuModalWindow.onGemPurchaseClicked         += _ShowPurchaseModal;
			_optionMenuModalWindow.onGemRecoverClicked          += () => _rootController.PurchaseController.ShowProductRecoverConfirmWindow(_screenModalCanvasTransform);
			_optionMenuModalWindow.onDeviceMigrateClicked       += () => _rootController.DeviceMigrateController.ShowModalWindow(null);
		    _optionMenuModalWindow.onReviewClicked              += () => _rootController.ReviewController.OpenStorePage();
			// The inquiry badge count is reloaded from the server only when the inquiry page was
			// opened while the menu was up, so a plain close costs no request.
			_optionMenuModalWindow.onClosed                     += () =>
			{
				if (!_optionMenuModalWindow.IsOpenedInquiry)
				{
					return;
				}

				_UpdateInquiryResponseCount(shouldReload: true);
			};

	        _optionMenuModalWindow.Initialize(_screenModalCanvasTransform, _rootController.ServiceManager,_rootController.ModalWindowManager);
	        _optionMenuModalWindow.SetCreditTextNum((int)_rootController.ServiceManager.VariousRepository.UintValue("CREDIT_TEXT_NUM"));

	        // These must be built before _IsBeginner runs below, because it reads all of them
	        // except the repository for story progress only when world ids are configured.
	        _variousRepository = new VariousRepository();
	        _rankMatchService = new RankMatchService(null, null, null);
	        _storyWorldRepository = new StoryWorldRepository(MasterContextMap.Default);
	        _userStoryProgressRepository = new UserStoryProgressRepository();

	        // Beginner status selects which banners are valid; a banner tap opens the mission page
	        // at the tab index it reports.
	        var shouldBeginnerRecommend = _IsBeginner();
	        var validBannerList = _rootController.ServiceManager.BannerService.CreateValidBannerList(shouldBeginnerRecommend);

            _bannerContainer.Initialize(validBannerList, tabIndex => _missionController.BuildPage(tabIndex));

            // Blocks OnFooterClicked and ShowPresentBox until CheckProcess completes.
            _currentState = _State.CheckLoginBonus;
			// First badge fetch uses cached data; only the option menu close path forces a reload.
			_UpdateInquiryResponseCount(shouldReload: false);

	        _battleResultChecker = new BattleResultChecker();

		    _colosseumResultController.Initialize();

		    _gachaServiceManager = new GachaServiceManager();
		    _gachaServiceManager.Initialize();
        }

		/// <summary>
		/// Plays the entry animation once while touches are guarded under the key "InAnimation",
		/// then sets the static flag, lifts the guard and emits a single Unit. The result is a
		/// plain Subject, so a caller must subscribe before the animation ends or it will miss the
		/// value.
		/// </summary>
		public IObservable<Unit> ShowInAnimation()
		{
			if (_inAnimationPlayed == true) {
				return Observable.ReturnUnit();
			}

			var subject = new Subject<Unit>();

			GameSingleton<TouchGuardManager>.Instance.Guard("InAnimation");

			_inAnimationAnimatorHandler.EnableAnimator(setActive:true);
			_inAnimationAnimatorHandler.Play("InAnimeFull", () => {
				_inAnimationPlayed = true;

				GameSingleton<TouchGuardManager>.Instance.Clear("InAnimation");

				subject.OnNext(Unit.Default);
				subject.OnCompleted();
			});

			return subject;
		}

		/// <summary>
		/// Builds a cold chain: nothing runs until it is subscribed, and each SelectMany step
		/// starts only after the previous one emits. If any step errors, the later steps, including
		/// the switch to Default, are skipped and the error reaches the subscriber. The Do steps at
		/// the end run synchronously once the review step emits.
		/// </summary>
		public IObservable<Unit> CheckProcess()
		{
			return Observable.ReturnUnit()
				.SelectMany(_ => _battleResultChecker.StartProcess(_commonModalWindow, _screenModalCanvasTransform, CurrentDateTime))
				.SelectMany(_ =>
				{
					// Information is shown only after the main menu tutorial and while the static
					// flag is still set; during the tutorial the flag is cleared for good.
					if (GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.MainMenu))
					{
						if (_shouldShowInformation)
						{
							return _informationController.CheckInformation();
						}
					} else
					{
						// チュートリアル中はお知らせ非表示にする
						_shouldShowInformation = false;
					}
					return Observable.ReturnUnit();
				})
				.SelectMany(_ => _loginBonusController.StartProcess())
				.SelectMany(_ => _ShowHeadsUpModal())
                .SelectMany(_ => _colosseumResultController.StartProcess())
                .SelectMany(_ => GameSingleton<AchievementManager>.Instance.InitializeAllAchievementListAsObservable())
                .SelectMany(_ => _SNSMigrateMissionCheckProcess())
			    .SelectMany(_ => _missionAchievementController.StartProcess())
                .SelectMany(_ => _rootController.PresentBoxController.FetchUnReceivedPresent())
			    .SelectMany(_ => _rootController.PushNotificationController.StartNotifcationSettingProcess())
			    .Do(_ => _DispNewGachaResponse())
				.SelectMany(_ => _inductionModalController.ShowInductionIfNeededObservable(ShowingPlace.RankMatchResult))
			    .SelectMany(_ => _ShowReviewModal())
                .Do(_ => { })
				.Do(_ => _UpdateDailyMissionBadge())
				.Do(_ => _UpdateDust())
				.Do(_ => _currentState = _State.Default) // 以下処理中にModalを開くという厳密にキチンとした作りではない。汚いが使うなら使う
				.AsUnitObservable();
		}

		/// <summary>
		/// Emits whether a purchase transaction was aborted; when purchase access is denied it
		/// emits false, so callers carry on as if nothing was aborted.
		/// </summary>
		private IObservable<bool> _StartRecoverProcess()
		{
			if (_rootController.ServiceManager.VariousRepository.BoolValue("DENIED_ACCESS_PURCHASE"))
			{
				// 課金ができない状態の時はRecoverもできないのでハズレ値を返す
				return Observable.Return<bool>(false);
			}
			return _rootController.PurchaseController.StartRecoverCheckProcess(_screenModalCanvasTransform);
		}
		
		private void _UpdateDailyMissionBadge()
		{
			// Example: among the challengeable missions, one Limited and three of other types give
			// a count of 1, so the badge is shown; with no Daily or Limited mission it is hidden.
			var shouldShowBadge = GameSingleton<MissionManager>.Instance.UserMissionCollection.ChallengableList
				.Count(userMissionModel => userMissionModel.MissionModel.MissionType == MissionType.Daily || userMissionModel.MissionModel.MissionType == MissionType.Limited) > 0;
			_missionButton.ShowBadge(shouldShowBadge);
		}

		private void _UpdateDust()
		{
			_mainMenuHeader.UpdateData(_rootController.ServiceManager.UserProfileService.CreateCurrentUserProfile());
		}
		
		private void _UpdateInquiryResponseCount(bool shouldReload)
		{
			var service = new PlayerGetCommonBadgeCountService();
			// The subscription is bound to this component's lifetime through AddTo.
			service.GetInquiriesBadgeCount(shouldReload)
				.Subscribe(num =>
				{
					_optionMenuModalWindow.SetBadgeActive(num > 0);
				}).AddTo(this);
		}

		/// <summary>
		/// 新規のガシャがあればバッジ表示
		/// </summary>
		private void _DispNewGachaResponse()
		{
			// ガシャ情報取得
			GachaHallRepository gachaHallRepository = GachaHallRepository.GetRepository();
			// Hall master data decides which products are shown on the gacha screen; products
			// whose hall is absent are ignored below.
			List<GachaHallModel> gachaHallList = gachaHallRepository.CreateAll();

			GachaShowcase gachaShowcase = new GachaShowcase();
			// Free and gem product lists are fetched one after the other and merged into
			// gachaProductList before the check runs.
			IObservable<List<GachaProduct>> dustGachaStream = gachaShowcase.GetGachas(VirtualCurrency.Free);
			IObservable<List<GachaProduct>> gemGachaStream = gachaShowcase.GetGachas(VirtualCurrency.Gem);

			List<GachaProduct> gachaProductList = new List<GachaProduct>();

			Observable.Return(Unit.Default)
				.Do(_ =>
				{
					gachaProductList.Clear();
				})
				.SelectMany(_ => dustGachaStream)
				.Do(a => gachaProductList.AddRange(a))
				.SelectMany(_ => gemGachaStream)
				.Do(a => gachaProductList.AddRange(a))
				.Do(_ =>
				{
					// 比較用時刻取得
				    DateTime currentTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

				    // ガシャバナーを表示するかどうかのフラグ
					bool isShowBadge = false;

					// サーバから取得したガシャ表示情報と比較
					foreach (GachaProduct gacha in gachaProductList)
					{
						// ガシャ画面に表示しないガシャであれば、次のガシャへ
						if (!gachaHallList.Where(hallModel => !hallModel.IsRankUpSaleGacha() || _IsEnableRankUpSaleGacha(hallModel)).Any(hallModel => hallModel.ID == gacha.GachaHallId))
						{
							continue;
						}

						// 時間的に表示しないものは次のガシャへ
					    if (!currentTime.IsInPeriod(GameSingleton<TimeManager>.Instance.GetJSTTime(gacha.OpenedAt.ToDateTime()), GameSingleton<TimeManager>.Instance.GetJSTTime(gacha.ClosedAt.ToDateTime())))
						{
							continue;
						}

						// ガシャを見たことあれば次のガシャへ
						var key = string.Format("{0}{1}", PlayerPreferenceKey.GachaBannerFirstShow.ToString(),
							gacha.GachaHallId);
						if (PreferenceAccessor.PreferenceAccessor.Instance.HasKey(key))
						{
							continue;
						}

						isShowBadge = true;
						// One unseen, open, displayable product is enough, so the loop stops at
						// the first one.
						break;
					}

					// ガシャピッカップ表示部分にBadge表示
					_gachaNewBadgeObject.SetActive(isShowBadge);
				})
				.CatchIgnore((SakashoException e) =>
				{
					// Badge表示のための処理なのでエラーになってもなにもしない
				})
				.Subscribe();
		}
		
		/// <summary>
		/// A hall with no user record for the time-limited sale counts as disabled.
		/// </summary>
		private bool _IsEnableRankUpSaleGacha(GachaHallModel hallModel)
		{
			var userTimeLimitedSaleGacha = _gachaServiceManager.UserTimeLimitedSaleGachaRepository
				.CreateByGachaHallId(hallModel.ID);
			if (userTimeLimitedSaleGacha != null && userTimeLimitedSaleGacha.IsEnableTimeLimitedSaleGacha())
			{
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// 最高ランクによるビギナー判定
		/// </summary>
		private bool _IsBeginner()
		{
			var highestMaxRankMatch = _rankMatchService.CreateHighestMaxRankUserRankMatch();
			if (highestMaxRankMatch != null)
			{
				var recommendMaxRankMatch = _variousRepository.UintValue("MAIN_MENU_BANNER_BEGINNER_RANK_THRESHOLD");
				// Variousが存在しない場合は機能が正常に動作しないので再度変数代入
				if (recommendMaxRankMatch == 0)
				{
					// A threshold of 0 means the entry is missing, so the default rank id from
					// Config is used.
					recommendMaxRankMatch = Config.DEFAULT_RANK_ID;
				}

				// 正確にはこの時点ではランクアップ報酬コンテナを受け取っていないので、最大ランクを上げてからバナーを取るようにしない限り、
				// 1ランク遅く切り替わる。しかし、実害はないため、簡便な作りとする。
				if (highestMaxRankMatch.MaxRank <= recommendMaxRankMatch)
				{
					return false;
				}
			}

			var enableBannerWorldIdsCsvString = _variousRepository.Value("MAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSV");
			// "3,4" parses to {3, 4}; an empty entry such as in "3,,4", or a non-numeric one,
			// makes uint.Parse throw.
			var validWorldIds = string.IsNullOrEmpty(enableBannerWorldIdsCsvString) ? new uint[] { } : enableBannerWorldIdsCsvString.Split(',').Select(worldIdStr => uint.Parse(worldIdStr)).ToArray();
			if (validWorldIds.Length > 0)
			{
				foreach (var validWorldId in validWorldIds)
				{
					// Every configured world id must exist in the story master, or the assertion
					// reports INVALID_PARAMETERS.
					MANA_ASSERT.IsTrue(_storyWorldRepository.Exists(validWorldId), Config.ErrorCode.INVALID_PARAMETERS, $"VariousMasterのMAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSVで指定されているWorldId:{validWorldId}は存在しません");
				}

				if (_userStoryProgressRepository.IsAnyCleared(validWorldIds, StoryTargetType.World))
				{
					return false;
				}
			}
			return true;
		}

		public void OnClickMissionButton()
		{
			// The canvases stay hidden until the mission controller calls back the restore action
			// given in Initialize.
			_frontCanvas.enabled = false;
			_backgroundCanvas.enabled = false;
			_mainItemCanvas.enabled = false;
			_missionController.BuildPage(tabIndex: 0);
        }

		public void OnFooterClicked()
		{
			// The footer works as a toggle: from Default it opens the option menu, and from either
			// open panel it closes that panel. During startup the click is ignored.
			switch (_currentState)
			{
				case _State.Default:
					ShowOptionMenu();
					break;
				case _State.OptionMenu:
					HideOptionMenu();
					break;
				case _State.PresentBox:
					HidePresentBox();
					break;
				case _State.CheckLoginBonus:
					break;
			}
		}

		/// <summary>
		/// Opens only from Default and only after the recovery check reports no aborted
		/// transaction. The state changes inside the subscription, so it stays Default until the
		/// recovery check emits.
		/// </summary>
		public void ShowPresentBox()
		{
			if (_currentState != _State.Default)
			{
				return;
			}

			Observable.ReturnUnit()
				.SelectMany(_ => _StartRecoverProcess())
				.Subscribe(hasAbortedTransaction =>
				{
					if (!hasAbortedTransaction)
					{
						_mainMenuHeader.ShowPresentBoxHeader();
						_mainMenuFooterButton.ChangeFooterIcon(isPresentBox: true);

						_presentBoxModalWindow.Show(isAnimated: false);

						_frontButtonContainerCanvasGroup.alpha = 0f;
						_frontButtonContainerCanvasGroup.interactable = false;

						_rootController.PresentBoxController.OnOpenPresentBox();

						_mainItemContainer.RestoreAnimation();

						// The parent of the main item container is deactivated, not the container
						// itself, so its whole group is hidden behind the present box.
						_mainItemContainer.CachedTransform.parent.gameObject.SetActive(false);

						_mainMenuHeader.SetTickerTextKey(MainMenuHeader.TickerTextKey.MAIN_MENU_PRESENT_BOX_TICKER);

						_currentState = _State.PresentBox;

						// Back now closes the present box; the handle is kept for removal in
						// HidePresentBox.
						_backKeySeq = GameSingleton<Common.UI.BackKey.BackKeyManager>.Instance.PushBackKey(HidePresentBox, true);
					}
				});
		}

		/// <summary>
		/// Reverses ShowPresentBox and is reached from the footer or from the Back key pushed
		/// there; it first removes that Back key entry so it cannot fire again.
		/// </summary>
		public void HidePresentBox()
		{
			_backKeySeq = GameSingleton<Common.UI.BackKey.BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

			_mainMenuHeader.ShowDefaultHeader();

			_presentBoxModalWindow.Hide();

			_frontButtonContainerCanvasGroup.alpha = 1f;
			_frontButtonContainerCanvasGroup.interactable = true;

			_mainItemContainer.CachedTransform.parent.gameObject.SetActive(true);

			_mainMenuHeader.SetTickerTextKey(MainMenuHeader.TickerTextKey.MAIN_MENU_TICKER);

			_currentState = _State.Default;
		}

		public void ShowOptionMenu()
		{
			_optionMenuModalWindow.Show();

			_currentState = _State.OptionMenu;
		}

		public void HideOptionMenu()
		{
			_optionMenuModalWindow.Hide();

			_currentState = _State.Default;
		}
		
		public void OnGoToStoryButtonClicked()
		{
			// A positive episode id opens the story event list at that episode; 0 opens the story
			// scene with no parameter.
			if (_mainItemContainer.StoryEpisodeId > 0)
			{
				var storySceneParam =
					new StorySceneParam(StorySceneParam.SceneType.EventList, _mainItemContainer.StoryEpisodeId);
				SceneSwitcher.SwitchScene(Scenes.Story, storySceneParam);
			}
			else
			{
				SceneSwitcher.SwitchScene(Scenes.Story, null);
			}
		}

		public void OnGoToCasualButtonClicked()
		{
			// PvP scenes (casual, colosseum, arena) share the same DENIED_ACCESS_PVP check and
			// alert.
			if (_ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PVP"))
			{
				return;
			}

			SceneSwitcher.SwitchScene(Scenes.Casual, null);
		}

		public void OnGoToColosseumButtonClicked()
		{
			if (_ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PVP"))
			{
				return;
			}

			SceneSwitcher.SwitchScene(Scenes.Colosseum, null);
		}

		public void OnGoToArenaButtonClicked()
		{
		    if (_ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PVP"))
		    {
		        return;
		    }

            SceneSwitcher.SwitchScene(Scenes.Arena, null);
		}

		public void OnGoToGachaButtonClicked()
		{
			SceneSwitcher.SwitchScene(Scenes.Gacha, null);
		}

		public void OnGoToDeckButtonClicked()
		{
			// Passes MainMenu as the scene to return to.
			var param = new DeckSceneParam(DeckSceneParam.SceneType.Default, Scenes.MainMenu, null);
			SceneSwitcher.SwitchScene(Scenes.Deck, param);
		}

		private IObservable<Unit> _ShowHeadsUpModal()
		{
			// Shown only until the HeadsUp tutorial is recorded as finished; after that this step
			// emits at once.
			var isHeadsUpTutorialFinished = GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.HeadsUp);
			if (isHeadsUpTutorialFinished)
			{
				return Observable.ReturnUnit();
			}

			var prefab = Resources.Load<GameObject>("Prefabs/MainMenu/HeadsUpModalWindow");
			var modal = CommonUITools.SpawnPrefab<HeadsUpModalWindow>(prefab, _screenModalCanvasTransform);
			// The spawned modal destroys its own object when closed.
			modal.onClosed += () => Destroy(modal.CachedGameObject);
			modal.CachedGameObject.SetActive(true);
			modal.Show();

			GameSingleton<Common.UI.BackKey.BackKeyManager>.Instance.PushBackKey(modal.OnCloseClicked);

			// The tutorial is stored as finished before the user closes the modal, and the chain
			// waits for the close before continuing.
			return Observable.ReturnUnit()
				.SelectMany(_ => GameSingleton<TutorialManager>.Instance.StoreFunctionTutorial(TutorialManager.TutorialKey.HeadsUp.ToString()))
				.SelectMany(_ => modal.OnCloseObservable());
		}
		
		private IObservable<Unit> _ShowReviewModal()
		{
			// Shows the review window only when ChangeAndSaveReviewDialogOpen returns true, and
			// emits at once without waiting for it to close.
			if (_rootController.ReviewController.ChangeAndSaveReviewDialogOpen())
			{
				_rootController.ReviewController.ShowReviewWindow();
			}

			return Observable.ReturnUnit();
		}
		
		private void _ShowPurchaseModal()
		{
		    // Goes denied check, then recovery check, then the product list; the list's callback
		    // reloads the main menu scene.
		    if (this._ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PURCHASE"))
		    {
		        return;
		    }

		    Observable.ReturnUnit()
				.SelectMany(_ => _StartRecoverProcess())
				.Subscribe(hasAbortedTransaction =>
				{
					if (!hasAbortedTransaction)
					{
					    _rootController.PurchaseController.ShowProductListWindow(_screenModalCanvasTransform, () => 
					        SceneSwitcher.SwitchScene(Scenes.MainMenu));
					}
				});
	    }

	    /// <summary>
	    /// Only the exact value "NO" allows access; any other value shows an alert and returns
	    /// true. Title and body are read from keys built as prefix + "_TITLE_" or "_BODY_" + the
	    /// current language string.
	    /// </summary>
	    private bool _ShowAccessDeniedModalIfNeeded(string prefix)
	    {
	        var various = new VariousRepository();
	        var limited = various.Value(prefix);

	        if (limited == "NO")
	        {
	            return false;
	        }

	        var localizationLanguage = GameSingleton<LocalizationManager>.Instance.GetCurrentLanguageString();
	        var modalWindow = CommonUITools.SpawnPrefab<CommonModalWindow>(_commonModalWindow, _screenModalCanvasTransform);
	        modalWindow.Initialize();

	        var title = various.Value(prefix + "_TITLE_" + localizationLanguage);
	        var body = various.Value(prefix + "_BODY_" + localizationLanguage);
	        modalWindow.Show(title, body, CommonModalWindow.ModalType.Alert, CommonModalWindow.BodyTextAreaSize.Small, () => modalWindow.Hide());
	        return true;
	}

		private IObservable<Unit> _SNSMigrateMissionCheckProcess()
	    {
	        // SingleOrDefault throws if more than one migration record exists; no record counts as
	        // not migrated.
	        var userSNSMigrate = new UserSNSMigrationRepository().CreateAll().SingleOrDefault();
	        var migrated = userSNSMigrate != null && userSNSMigrate.SNSMigrated;
	        if (!migrated)
	        {
	            return Observable.ReturnUnit();
	        }

	        var missionParameter = new SNSMigrateMissionParameter();
	        // The mission is saved and committed only when CheckAndProgress reports progress.
	        var checkResult =
	            GameSingleton<MissionManager>.Instance.CheckAndProgress(MissionConditionType.SNSMigrate, missionParameter);

	        if (!checkResult)
	        {
	            return Observable.ReturnUnit();
	        }

	        var tx = new StorableClaimAchievementTransaction();
            GameSingleton<MissionManager>.Instance.Save(tx);

	        // The commit runs under the connecting overlay; Sakasho exceptions are rethrown, and
	        // game exceptions show a retry dialog.
	        return ExceptionExtension.RethrowIfSakashoException(
	                UIExtension.UsingConnectingOverlayWith(Observable.ReturnUnit(), _ => tx.Commit()))
	            .ShowDialogIfGameException(ExceptionDialogType.Retry)
	            .AsUnitObservable();
	    }
		
		private void _ShowAppQuitWindow()
		{
			var modal = CommonUITools.SpawnPrefab<CommonModalWindow>(_commonModalWindow, _screenModalCanvasTransform);
			modal.Initialize();
			string title = GameSingleton<LocalizationManager>.Instance.GetText("APP_QUIT_WINDOW_TITLE");
			string message = GameSingleton<LocalizationManager>.Instance.GetText("APP_QUIT_WINDOW_MESSAGE");
			// Confirming calls GracefulApplicationQuit; the other action hides the dialog and
			// clears every touch guard.
			modal.Show(
				title,
				message,
				CommonModalWindow.ModalType.Normal,
				CommonModalWindow.BodyTextAreaSize.Small,
				GameApplication.Instance.GracefulApplicationQuit,
				() =>
				{
					// yesを押してゲームを終了しなかった時、キャンセルを押して閉じようとした時は、modal.hideが走って モーダルを閉じる
					// 再度backキーが押された時にはタッチガードがかかっているのでカウントされない
					modal.Hide();
					GameSingleton<TouchGuardManager>.Instance.Clear();
				});
		}

		private enum _State
		{
			Default,
			OptionMenu,
			PresentBox,
			/// <summary>
			/// Held while CheckProcess runs; footer clicks and ShowPresentBox do nothing in this
			/// state.
			/// </summary>
			CheckLoginBonus,
		}
	}
}
