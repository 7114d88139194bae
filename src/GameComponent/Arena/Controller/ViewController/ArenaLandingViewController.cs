/*
 * Runs the arena landing screen: challenge status, entry by arena chips or a gem purchase,
 * retiring, matchmaking and the reward egg. Initialize wires container events, modal setups,
 * repositories, matching and purchasing. Open places the egg at the previous win count and shows
 * the landing container. After its animation the egg grades up if wins rose, and then
 * _DoAfterEggGradeUpAction starts the reward sequence, grants ban-card compensation, or finishes.
 * Entry, retirement, compensation and rewards each write into one transaction and commit it behind
 * a connecting overlay, and later steps and analytics logs run only after the commit succeeds.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using MIDEFEN.Repository;
using TeldaRel.Reactive.Core;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Arena.UI.RewardEffect;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.GameComponent.Mission.Controller;
using Mana.Library;
using Mana.MasterContext;
using Mana.Model.AnalysisLog;
using Mana.Model.Arena;
using Mana.Model.Battle;
using Mana.Model.Card;
using static Mana.Model.Config;
using Mana.Model.Deck;
using Mana.Model.Gacha;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.Reward;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Resource;
using Mana.Scene.Mission.Manager;
using Mana.Service;
using Mana.Service.Arena;
using Mana.Service.Banner;
using Mana.Service.PvP;
using Mana.Service.Purchase;
using Mana.Service.Reward;
using Mana.Service.Sakasho.Payment;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Config = Mana.Model.Config;


namespace Mana.GameComponent.Arena.Controller.ViewController
{
    public class ArenaLandingViewController : ArenaViewControllerBase
    {
        /// <summary>
        /// Sets the currency for both the entry-fee product lookup and the purchase transaction.
        /// </summary>
        private static readonly VirtualCurrency _TARGET_VIRTUAL_CURRENCY = VirtualCurrency.Gem;
        /// <summary>
        /// Product label used to fetch the gem entry-fee product in _GetProductProcess.
        /// </summary>
        private static readonly int _ARENA_ENTRY_FEE_PRODUCTS_LABEL = 40001;
        /// <summary>
        /// Quantity of the entry-fee product bought per entry.
        /// </summary>
        private static readonly int _QUANTITY_PER_ONCE = 1;

        /// <summary>
        /// Web view used to open the legal notice page from the landing and gem error screens.
        /// </summary>
        private SakashoWebView _webView = new SakashoWebView();


        // -----------------------------------------------------------------------------------
        // インスペクタ
        // -----------------------------------------------------------------------------------

        [SerializeField]
        private ArenaLandingContainer _arenaLandingContainer = null;

        [SerializeField]
        private ArenaRewardEffectContainer _arenaRewardEffectContainer = null;

        [SerializeField]
        private ArenaMatchingController _arenaMatchingController = null;

        [SerializeField]
        private Mission.Controller.MissionController _missionController = null;

        [SerializeField]
        private PowerGemPurchaseController _purchaseController = null;

        /// <summary>
        /// Parent for the product list window opened from the gem button.
        /// </summary>
        [SerializeField]
        private Transform _screenModalCanvasTransform = null;


        // -----------------------------------------------------------------------------------
        // フィールド
        // -----------------------------------------------------------------------------------

        private ArenaLandingViewControllerParam _arenaViewParam         = null;
        private CardInfoRepository _cardInfoRepository                  = null;
        private UserArenaChallengeRepository _userArenaChallengeRepository = null;
        private UserArenaPickGuardianRepository _userArenaPickGuardianRepository = null;
        private UserProfileService _userProfileService                  = null;
        private UserVirtualCurrencyRepository _userVirtualCurrencyRepository = null;
        private UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository = null;
        private ArenaPickGuardianWeightRepository _arenaPickGuardianWeightRepository = null;
        private ArenaRewardRepository _arenaRewardRepository            = null;
        private BattleBackgroundRepository _battleBackgroundRepository  = null;
        private GuardianRepository _guardianRepository                  = null;
        private BannerService _bannerService                            = null;
        private UserArenaChallengeHistoryRepository _userArenaChallengeHistoryRepository = null;
        private UserCardPossessionRepository _userCardPossessionRepository = null;
        private UserItemRepository _userItemRepository                    = null;
        private VariousRepository _variousRepository                      = null;
        /// <summary>
        /// Per-id counts from before the reward grant, filled by _SetBeforeGetItemNum and advanced
        /// by _EnqueueGetItemLog.
        /// </summary>
        private Dictionary<uint, int> _beforeTicketIdToNumMap = new Dictionary<uint, int>();
        private Dictionary<uint, int> _beforeCardIdToNumMap   = new Dictionary<uint, int>();
        /// <summary>
        /// Scalar balances captured before the reward grant for the item logs.
        /// </summary>
        private int _beforeDustNum;
        private int _beforeGemNum;
        private int _beforeCoinNum;
        private int _beforeArenaChipNum;
        /// <summary>
        /// Cached entry-fee product; null until the first fetch succeeds, and the gem entry button
        /// does nothing while it is null.
        /// </summary>
        private Product _entryFeeProduct = null;


        // -----------------------------------------------------------------------------------
        // イベント
        // -----------------------------------------------------------------------------------

        public event Action onEnterByArenaChip = () => { };

        public event Action onEnterByGem = () => { };

        public event Action onDeckDetailButtonClicked = () => { };

        public event Action onBeginRewardSequence = () => { };



        // -----------------------------------------------------------------------------------
        // パブリックメソッド
        // -----------------------------------------------------------------------------------

        public override void Initialize(ArenaMainHeader header, ArenaMainFooter footer, ModalWindowManager modalWindowManager)
        {
            base.Initialize(header, footer, modalWindowManager);

            // The mission controller gets an empty close callback; the landing screen only asks it
            // to build a page.
            _missionController.Initialize(() => { }, _modalWindowManager);

            _arenaLandingContainer.Initialize();
            _arenaLandingContainer.onBattleStartButtonClicked += () => {
                // Battle start rebuilds the deck from the stored challenge, so it uses the latest
                // saved guardian and cards.
                UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

                GuardianModel guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);
                UserDeck userDeck = new UserDeck(0, string.Empty, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);

                // The banned cards are read before removal so that the confirm modal can still
                // list them.
                List<CardInfo> banCardInfoList = userDeck.BanCardInfoListCache;
                userDeck.CheckBanCardAndRemove();

                if (userDeck.IsValidDeckCardNum)
                {
                    _StartMatching();
                }
                else
                {
                    _modalWindowManager.Get<ArenaBattleConfirmModalWindow>().Show(banCardInfoList);
                }
            };

            _arenaLandingContainer.onDeckDetailButtonClicked      += _OnDeckDetailClicked;
            _arenaLandingContainer.onArenaRewardButtonClicked     += _OnArenaRewardClicked;
            _arenaLandingContainer.onArenaExplainSelectButtonClicked += _OnArenaExplainSelectButtonClicked;
            _arenaLandingContainer.onArenaChipButtonClicked       += _OnArenaChipButtonClicked;
            _arenaLandingContainer.onGemButtonClicked             += _OnGemButtonClicked;
            _arenaLandingContainer.onTokushohoButtonClicked       += _OnTokushohoButtonClicked;
            _arenaLandingContainer.onEnterByArenaChipButtonClicked    += _OnEnterByArenaChipButtonClicked;
            _arenaLandingContainer.onEnterByGemButtonClicked      += _OnEnterByGemButtonClicked;
            _arenaLandingContainer.onRetireButtonClicked          += _OnRetireButtonClicked;
            // The reward is granted when the egg starts opening, not when the reward sequence
            // begins.
            _arenaRewardEffectContainer.onEggOpenBegin += _GiveReward;
            _arenaRewardEffectContainer.onRewardEffectEnd         += _OnRewardEffectEnd;

            // The matching controller gets the multiplay app id resolved from the login game id.
            _arenaMatchingController.Initialize(_modalWindowManager, new MultiplayServerService().GetMultiplayServerAppId(SakashoLoginSetting.SakashoGameId));

            _cardInfoRepository         = new CardInfoRepository();
            _userArenaChallengeRepository = new UserArenaChallengeRepository();
            _userArenaPickGuardianRepository = new UserArenaPickGuardianRepository();
            _userProfileService         = new UserProfileService();
            _userVirtualCurrencyRepository = new UserVirtualCurrencyRepository();
            _userArenaTotalStatisticsRepository = new UserArenaTotalStatisticsRepository();
            _arenaRewardRepository      = new ArenaRewardRepository();
            _arenaPickGuardianWeightRepository = new ArenaPickGuardianWeightRepository();
            _battleBackgroundRepository = new BattleBackgroundRepository();
            _guardianRepository         = new GuardianRepository(MasterContextMap.Default);
            _bannerService              = new BannerService(null);
            _userArenaChallengeHistoryRepository = new UserArenaChallengeHistoryRepository();
            _userCardPossessionRepository= new UserCardPossessionRepository();
            _userItemRepository         = new UserItemRepository();
			_variousRepository          = new VariousRepository();

            // Setup for the entry confirm modal. The subscription is tied to this component
            // through AddTo(this).
            modalWindowManager.SetInitializer<ArenaEnterConfirmModalWindow>(modalWindow => {
                modalWindow.OnYesObservable()
                           .Subscribe(_ => {
                               // The fee type is read when Yes is pressed. The fee is paid first,
                               // and only after a successful commit are the modal and chrome
                               // hidden and the entry effect played; that effect then raises the
                               // entry event.
                               switch (modalWindow.SelectedEntryFeeType)
                               {
                               case ArenaEnterConfirmModalWindow.EntryFeeType.ArenaChip:
                                   _PayEntryFeeByArenaChip(() => {
                                       modalWindow.DisableConfirmButton();
                                       modalWindow.Hide();
                                       _header.Hide();
                                       _footer.Hide(ArenaMainFooter.AnimationTrigger.None);
                                       // The event's delegate is read when this callback runs, so
                                       // the transition controller's handler, added after
                                       // Initialize, is included.
                                       _arenaLandingContainer.PlayEntryEffect(onEnterByArenaChip);
                                   });
                                   break;
                               case ArenaEnterConfirmModalWindow.EntryFeeType.Gem:
                                   _PayEntryFeeByGem(() => {
                                       modalWindow.DisableConfirmButton();
                                       modalWindow.Hide();
                                       _header.Hide();
                                       _footer.Hide(ArenaMainFooter.AnimationTrigger.None);
                                       _arenaLandingContainer.PlayEntryEffect(onEnterByGem);
                                   });
                                   break;
                               }
                           })
                           .AddTo(this);
            });
            // The reward modal receives the arena reward card pool and all arena reward rows.
            modalWindowManager.SetInitializer<ArenaRewardModalWindow>(modalWindow => {
                modalWindow.InitializeParameters(_cardInfoRepository.CreateForArenaReward(), _arenaRewardRepository.CreateAll());
            });
            modalWindowManager.SetInitializer<ArenaExplainSelectModalWindow>(modalWindow => {
                modalWindow.onRewardListButtonClicked += () => {
                    modalWindow.Hide();
                    modalWindowManager.Get<ArenaRewardModalWindow>().Show();
                };
            });
            modalWindowManager.SetInitializer<ArenaRetireSelectModalWindow>(modalWindow => {
                modalWindow.OnYesObservable()
                           .Subscribe(_ => {
                               modalWindowManager.Get<ArenaRetireConfirmModalWindow>().Show();
                           })
                           .AddTo(this);
            });
            // isRetired is local to this modal setup and shared by both handlers below. It is set
            // after a successful retire and consumed once when the modal's background close fires.
            modalWindowManager.SetInitializer<ArenaRetireConfirmModalWindow>(modalWindow => {
                bool isRetired = false;
                modalWindow.onBgClosed += () => {
                    if (isRetired)
                    {
                        isRetired = false;
                        // Reruns the reward check with the retired challenge record, which can
                        // start the reward sequence at once.
                        _DoAfterEggGradeUpAction();
                    }
                };
                modalWindow.OnYesObservable()
                           .Subscribe(_ => {
                               // The retire is committed before the confirm and select modals are
                               // disabled and hidden.
                               _RetireArena(() => {
                                   isRetired = true;
                                   modalWindowManager.Get <ArenaRetireSelectModalWindow>().DisableRetireButton();
                                   modalWindowManager.Get <ArenaRetireSelectModalWindow>().Hide();
                                   modalWindow.DisableConfirmButton();
                                   modalWindow.Hide();
                               });
                           })
                           .AddTo(this);
            });
            modalWindowManager.SetInitializer<ArenaRecordsModalWindow>(modalWindow => {
                // The records modal is set up with only guardians marked available to players.
                modalWindow.Initialize(_guardianRepository.CreateAll().Where(a => a.IsPlayerAvailable).ToList());
                modalWindow.onRecentDeckClicked += delegate(UserArenaChallengeHistoryModel userArenaChallengeHistoryModel) {
                    GuardianModel guardianModel = _guardianRepository.CreateById(userArenaChallengeHistoryModel.GuardianId);

                    int winCount = userArenaChallengeHistoryModel.WinCount;
                    int loseCount = userArenaChallengeHistoryModel.LoseCount;
                    // The deck title is formatted with the past challenge's win and loss counts.
                    string deckTitle = LocalizationManager.Instance.GetText("ARENA_MODAL_BATTLE_RECORD_LAST_RESULT_DECK_TITLE", new object[] {
                            winCount,
                            loseCount
                        });
                    UserDeck userDeck = new UserDeck(0, deckTitle, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeHistoryModel.CardIds.ToList(), string.Empty);
                    _modalWindowManager.Get<DeckCardListModalWindow>().Show(userDeck, true, false);
                };
            });
            modalWindowManager.SetInitializer<GemErrorModalWindow>(modalWindow => {
                // The gem error modal's buttons go to _OnClickGemErrorModalWindow.
                modalWindow.touchHandler = _OnClickGemErrorModalWindow;
            });
            modalWindowManager.SetInitializer<ArenaBattleConfirmModalWindow>(modalWindow => {
                // Yes hides the modal and starts matching with the deck after banned cards are
                // removed; No only hides it.
                modalWindow.OnYesObservable()
                .Subscribe(_ => {
                    modalWindow.Hide();
                    _StartMatching();
                });

                modalWindow.OnNoObservable()
                .Subscribe(_ => {
                    modalWindow.Hide();
                });
            });

            _purchaseController.Initialize();

            _webView.Initialize();
        }

        public override void Open(ArenaViewControllerParamBase arenaViewParam, Action onAnimationEnd = null)
        {
			// The cast throws InvalidCastException if a parameter of another type is passed.
			_arenaViewParam = (ArenaLandingViewControllerParam)arenaViewParam;

			UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
			if ((userArenaChallengeModel != null) && (userArenaChallengeModel.IsEntered))
			{
				// アリーナバトルから戻ってきた時の卵の状態をここで決める
				_arenaRewardEffectContainer.Open();
				// The egg is placed at the previous win count with touch off, so a grade-up can
				// animate from there to the new count.
				_arenaRewardEffectContainer.EnableTouch(false);
				_arenaRewardEffectContainer.SetEgg(_arenaViewParam.pointTransition.beforeWinCount, ArenaRewardEffectContainer.ArenaEggTrigger.StandBy);
			}

            // The banner shown is the valid arena reward banner with the highest ID, or null if
            // there is none. The last argument runs after the container's open animation.
            _arenaLandingContainer.Open(
                _userArenaChallengeRepository.CreateSingleOrDefault(),
                _userProfileService.CreateCurrentUserProfile(),
                _userVirtualCurrencyRepository.Get(100u),
                _bannerService.CreateValidBannerListForArenaReward().OrderByDescending(model => model.ID).FirstOrDefault(),
                _arenaViewParam.pointTransition,
                () => {
                    // If wins rose, for example from 2 to 3, the egg grades up to 3 before the
                    // follow-up runs; otherwise the follow-up runs at once.
                    if (_arenaViewParam.pointTransition.afterWinCount > _arenaViewParam.pointTransition.beforeWinCount)
                    {
                        _arenaRewardEffectContainer.StartGradeUpEffect(_arenaViewParam.pointTransition.afterWinCount, () => {
                            _DoAfterEggGradeUpAction(onAnimationEnd);
                        });
                    }
                    else
                    {
                        _DoAfterEggGradeUpAction(onAnimationEnd);
                    }
                });

            _header.Show("ARENA_SCENE_MAIN_HEADER_TITLE", "ARENA_SCENE_MAIN_HEADER_TITLE_RUBY", "ARENA_SCENE_MAIN_HEADER_TITLE_TICKER");

			if (_userArenaTotalStatisticsRepository.CreateSingle().EntryCount > 0)
			{
				// 参戦履歴がある場合は戦績ボタン押下可能に
				_footer.Show(_arenaViewParam.onBackButtonClicked, _OnBattleRecordButtonClicked, null, _arenaViewParam.footerShowTrigger);
			}
			else
			{
				// 参戦履歴が無い場合は戻るボタン押下可能
				_footer.Show(_arenaViewParam.onBackButtonClicked, null, null, _arenaViewParam.footerShowTrigger);
			}


			// 入場料金プロダクト取得後、ダイヤアイコンの下の金額に挿入する
			_GetProductProcess()
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(product => {
                    _arenaLandingContainer.SetGemEntryFee((int)product.Price);
                });
        }

        public override void Close(Action onAnimationEnd = null)
        {
            // Only the landing container receives the animation callback; the egg container closes
            // without one.
            _arenaLandingContainer.Close(onAnimationEnd);
            _arenaRewardEffectContainer.Close();
        }


        // -----------------------------------------------------------------------------------
        // プライベートメソッド
        // -----------------------------------------------------------------------------------
        /// <summary>
        /// 評価遷移アニメーションの後にする処理
        /// </summary>
		private void _DoAfterEggGradeUpAction(Action onAnimationEnd = null)
		{
			// Decides in order: a claimable reward starts the reward effect, a missing record just
			// finishes, and otherwise the ban-card compensation check runs.
			UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

			// 報酬をもらえる場合
			if ((userArenaChallengeModel != null) && (userArenaChallengeModel.CanGetReward))
			{
				_header.Hide();
				_footer.Hide(ArenaMainFooter.AnimationTrigger.None);
				_arenaLandingContainer.Close();
				// The reward effect receives onAnimationEnd, so the transition's completion waits
				// for the whole reward sequence.
				_arenaRewardEffectContainer.StartRewardEffect(onAnimationEnd);
				return;
			}

			if (userArenaChallengeModel == null)
			{
				CallbackUtil.Run(onAnimationEnd);
				return;
			}

			// 報酬がもらえない場合
			GuardianModel guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);

			UserDeck userDeck = new UserDeck(0, string.Empty, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);
			// The banned cards are captured before removal so the maintenance modal can list them.
			List<CardInfo> inDeckBanCardInfoList = userDeck.BanCardInfoListCache;

			userDeck.CheckBanCardAndRemove();

			// カード除外の通知が届いており、かつまだ補填されていない状態
			if (!userArenaChallengeModel.IsReceivedBanCardCompensation && !userDeck.IsValidDeckCardNum)
			{
				_ReceiveBanCardCompensationService(() => {
					// アリーナチップを更新
					_arenaLandingContainer.SetArenaChipNum(_userProfileService.CreateCurrentUserProfile().UserProfileModel.ArenaChipNum);
					// モーダルを表示
					_modalWindowManager.Get<ArenaMaintenanceCardInfoModalWindow>().Show(inDeckBanCardInfoList);
					CallbackUtil.Run(onAnimationEnd);
				});
			}
			else
			{
				CallbackUtil.Run(onAnimationEnd);

			}
		}

        private void _StartMatching()
        {
            UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();

			GuardianModel guardianModel = _guardianRepository.CreateById(userArenaChallengeModel.GuardianId);
            UserDeck userDeck = new UserDeck(0, string.Empty, guardianModel.AllianceId, guardianModel.ID, userArenaChallengeModel.CardIds.ToList(), string.Empty);
            // Banned cards are removed before matching, so the deck sent to matching never
            // contains them.
            userDeck.CheckBanCardAndRemove();
            
            // The rate is derived from this challenge's wins and losses, with losses capped by
            // Config.Arena.LOSE_COUNT_CAP.
            int rate = new ArenaRateCalculator(userArenaChallengeModel.WinCount, userArenaChallengeModel.LoseCount, Config.Arena.LOSE_COUNT_CAP).GetRate();

            Dictionary<string, object> matchingParams = new Dictionary<string, object>();
            matchingParams.Add(MatchingParamKey.BattleName.ToString(), LocalizationManager.Instance.GetText("BATTLE_SCENE_ARENA_BATTLE_TITLE"));
            matchingParams.Add(MatchingParamKey.SubBattleName.ToString(), LocalizationManager.Instance.GetText("BATTLE_SCENE_ARENA_BATTLE_SUB_TITLE"));
            matchingParams.Add(MatchingParamKey.BackgroundCandidateList.ToString(), _battleBackgroundRepository.CreateAvailableBackgroundList());

            UserProfile userProfile = _userProfileService.CreateCurrentUserProfile();
            matchingParams.Add(MatchingParamKey.UserProfile.ToString(), userProfile);
            matchingParams.Add(MatchingParamKey.ArenaRate.ToString(), rate);
            // The challenge's opponent ids are passed under ArenaMatchedUserIdList.
            matchingParams.Add(MatchingParamKey.ArenaMatchedUserIdList.ToString(), userArenaChallengeModel.OpponentUserIds.ToList());

            _arenaMatchingController.StartMatching(userDeck, BattleType.ArenaBattle, matchingParams);
        }


        private void _OnEnterByArenaChipButtonClicked()
        {
            UserProfile userProfile = _userProfileService.CreateCurrentUserProfile();
            // The modal shows the current chip count next to the fixed chip entry fee.
            _modalWindowManager.Get<ArenaEnterConfirmModalWindow>().Show(userProfile.UserProfileModel.ArenaChipNum, Config.Arena.ARENA_CHIP_ENTRY_FEE, ArenaEnterConfirmModalWindow.EntryFeeType.ArenaChip);
        }


        private void _OnEnterByGemButtonClicked()
        {
            // The gem entry button is ignored until the entry-fee product has been fetched.
            if (_entryFeeProduct == null)
            {
                return;
            }

            UserProfile userProfile = _userProfileService.CreateCurrentUserProfile();
            UserVirtualCurrencyModel userVirtualCurrencyModel = _userVirtualCurrencyRepository.Get(100u);
            // A missing currency record counts as a balance of 0.
            int gemNum = userVirtualCurrencyModel != null ? userVirtualCurrencyModel.Balance : 0;

            // The purchase recovery check runs first; only when it reports no aborted transaction
            // is the balance compared with the price.
            Observable.Return(Unit.Default)
                      .SelectMany(_ => {
                          return _purchaseController.StartRecoverCheckProcess(_modalWindowManager.CachedTransform);
                      })
                      .Subscribe(hasAbortedTransaction => {
                          if (!hasAbortedTransaction)
                          {
                              var entryFeeGem = gemNum;
                              var productEntryFeeGem = (int)_entryFeeProduct.Price;
                              // For example, a balance of 30 against a price of 50 shows the error
                              // modal with 30 held and 20 short.
                              if (entryFeeGem < productEntryFeeGem)
                              {
                                  _modalWindowManager.Get<GemErrorModalWindow>().Show((uint)entryFeeGem, (uint)(productEntryFeeGem - entryFeeGem));
                              }
                              else
                              {
                                  _modalWindowManager.Get<ArenaEnterConfirmModalWindow>().Show(gemNum, productEntryFeeGem,
                                      ArenaEnterConfirmModalWindow.EntryFeeType.Gem);
                              }
                          }
                      });

        }


        /// <summary>
        /// Entry and chip removal go into one transaction and are committed together. Logs and
        /// onEnter run only after success, and a failure shows a retry dialog.
        /// </summary>
        private void _PayEntryFeeByArenaChip(Action onEnter)
        {
            StorableDaoTransaction tx = new StorableDaoTransaction();

            _EnterArena(tx);
            _userProfileService.RemoveArenaChip(Config.Arena.ARENA_CHIP_ENTRY_FEE, tx);

            Observable.ReturnUnit()
                        .UsingConnectingOverlayWith(_ => tx.Commit())
                        .RethrowIfSakashoException()
                        .ShowDialogIfGameException(ExceptionDialogType.Retry)
                        .Subscribe(_ => {
                            UserProfile userProfile = _userProfileService.CreateCurrentUserProfile();
                            // Logs the chip fee spent and the chip count remaining after the
                            // commit.
                            AnalysisLog_USE_ITEM useItemLog = AnalysisLog_USE_ITEM.Create(0, RewardType.ArenaChip, RewardRouteType.Arena, 0, Config.Arena.ARENA_CHIP_ENTRY_FEE, userProfile.UserProfileModel.ArenaChipNum);
                            AnalysisLogManager.Enqueue(useItemLog);
                            AnalysisLogManager.Enqueue(AnalysisLog_ARENA_START.Create(userProfile.UserProfileModel.ArenaChipNum, false));
                            AnalysisLogManager.SendQueued();

                            onEnter();
                        });
        }


        /// <summary>
        /// The entry state is written into the purchase transaction, so the purchase commit also
        /// saves the entry.
        /// </summary>
        private void _PayEntryFeeByGem(Action onEnter)
        {
            StorablePurshaseTransaction tx = new StorablePurshaseTransaction();

            _EnterArena(tx);

            IPurchaseProcess innerProcess = new InternalPurchaseAndSaveProcess(tx);

            var reliablePurchaseProcess = new ReliablePurchaseProcess(innerProcess, _TARGET_VIRTUAL_CURRENCY);

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => _GetProductProcess())
                .UsingConnectingOverlayWith(product => reliablePurchaseProcess.Execute(product))
                .RethrowIf<Unit, Exception, GameFatalArenaPurchaseException>(e => true,
                                                                            e => {
                                                                                ConnectingOverlayManager.Instance.Hide(ConnectingOverlayManager.OverlayType.Connecting);
                                                                                return new GameFatalArenaPurchaseException();
                                                                            })
                .ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
                .Subscribe(_ => {
                    // Logs the product price as the gems spent, with the balance read after the
                    // purchase.
                    AnalysisLog_USE_ITEM useItemLog = AnalysisLog_USE_ITEM.Create(0, RewardType.Gem, RewardRouteType.Arena, 0, (int)_entryFeeProduct.Price, _userVirtualCurrencyRepository.Get(100u).Balance);
                    AnalysisLogManager.Enqueue(useItemLog);

                    UserProfile userProfile = _userProfileService.CreateCurrentUserProfile();
                    AnalysisLogManager.Enqueue(AnalysisLog_ARENA_START.Create(userProfile.UserProfileModel.ArenaChipNum, true));

                    AnalysisLogManager.SendQueued();
                    onEnter();
                });
        }

        private IObservable<Product> _GetProductProcess()
        {
            // After the first successful fetch the cached product is returned without a network
            // call.
            if (_entryFeeProduct != null)
            {
                return Observable.Return(_entryFeeProduct);
            }

            int currencyId = _TARGET_VIRTUAL_CURRENCY.Id;
            int productLabelId = _ARENA_ENTRY_FEE_PRODUCTS_LABEL;
            int pageNo = 1;
            int max = 1;

            // Requests page 1 with at most one entry and takes the first product. The Do step
            // caches whatever is emitted, so the next call reuses it.
            return new SakashoGetProductsProcess().StartProcess(currencyId, productLabelId, pageNo, max)
                                                  .RethrowIfSakashoException()
                                                  .SelectMany(productPage => productPage.EntryList)
                                                  .FirstOrDefault()
                                                  .Do(product => _entryFeeProduct = product);
        }


        /// <summary>
        /// All steps write into the caller's transaction, and nothing is saved until the caller
        /// commits it.
        /// </summary>
        private void _EnterArena(IStorableDaoTransaction tx)
        {
            DateTime jstDateTime = TimeManager.Instance.GetCurrentJSTTime();

            // アリーナID更新
            EnterArenaService enterArenaService = new EnterArenaService(_userArenaChallengeRepository, jstDateTime);
            // The entry service is given the current JST time from TimeManager.
            enterArenaService.Execute(tx);

            // アリーナ抽選武具ListModel作成
            LotPickGuardianListService lotPickGuardianListService = new LotPickGuardianListService
            (_userArenaPickGuardianRepository,
             _guardianRepository.CreateAll().Where(model => model.IsPlayerAvailable).ToList(),
             _arenaPickGuardianWeightRepository.CreateAll()
            );
            lotPickGuardianListService.Execute(tx);

            // ミッション進捗更新
            MissionManager.Instance.CheckAndProgress(MissionConditionType.EnterArena, new Mana.Service.Mission.MissionChecker.EnterArenaMissionParameter());
            // Mission progress is saved into the same transaction, so it is stored only if the
            // entry commits.
            MissionManager.Instance.Save(tx);
        }
        
        private void _RetireArena(Action onRetireCompleted = null)
        {
            StorableDaoTransaction tx = new StorableDaoTransaction();

            // 現在のアリーナ挑戦情報モデルを終了状態に
            RetireArenaService retireArenaService = new RetireArenaService(_userArenaChallengeRepository);
            // The retire is written into the transaction and saved only on the commit below;
            // onRetireCompleted runs after success.
            retireArenaService.Execute(tx);

            Observable.ReturnUnit()
                      .UsingConnectingOverlayWith(_ => tx.Commit())
                      .RethrowIfSakashoException()
                      .ShowDialogIfGameException(ExceptionDialogType.Retry)
                      .Subscribe(_ => {
                          CallbackUtil.Run(onRetireCompleted);
                      });
        }

        private void _ReceiveBanCardCompensationService(Action onCompleted = null)
        {
            StorableDaoTransaction tx = new StorableDaoTransaction();

			// The compensation amount is the chip entry fee.
			ReceiveBanCardCompensationService receiveBanCardCompensationService = new ReceiveBanCardCompensationService(_userProfileService, _userArenaChallengeRepository, Config.Arena.ARENA_CHIP_ENTRY_FEE);
			receiveBanCardCompensationService.Execute(tx);

            Observable.ReturnUnit()
                      .UsingConnectingOverlayWith(_ => tx.Commit())
                      .RethrowIfSakashoException()
                      .ShowDialogIfGameException(ExceptionDialogType.Retry)
                      .Subscribe(_ => {
                          CallbackUtil.Run(onCompleted);
                      });
        }

        /// <summary>
        /// 報酬を付与する
        /// </summary>
        private void _GiveReward()
        {
            UserArenaChallengeModel userArenaChallengeModel = _userArenaChallengeRepository.CreateSingleOrDefault();
            // The reward sequence may start only when the challenge can get a reward.
            MANA_ASSERT.IsTrue(userArenaChallengeModel.CanGetReward, ErrorCode.INVALID_PARAMETERS, "報酬をもらえないのに報酬シーケンスに入りました");

            // Only reward rows whose WinCount equals the challenge's wins take part in the draw;
            // guaranty is passed as true.
            var arenaRewardLottery = new ArenaRewardLottery(_arenaRewardRepository.CreateAll().Where(model => model.WinCount == userArenaChallengeModel.WinCount).ToList());
            var guaranty = true;
            var arenaRewardModel = arenaRewardLottery.Lot(guaranty);

            // The chosen row's reward arguments are expanded into concrete rewards, using the
            // arena reward card pool.
            var rewardListLottery = new RewardListLottery(arenaRewardModel.RewardArgList, _cardInfoRepository.CreateForArenaReward());
            List<RewardModel> rewardModelList = rewardListLottery.Lot();

            var rewardService = new RewardService();
            var finishArenaService = new FinishArenaService(_userArenaChallengeRepository, _userArenaChallengeHistoryRepository, _userArenaTotalStatisticsRepository);

            // The reward grant and the challenge finish share one transaction, so both are saved
            // or neither is.
            var tx = new StorableClaimAchievementTransaction();

            // 開封演出で表示するため、付与前のユーザーカードリストを保持しておく
            UserCardPossession beforeGetItemUserCardPossession = _userCardPossessionRepository.CreateUserCardPossession();

            // Balances are captured before GiveRewardList writes, so the logs can count up from
            // pre-reward amounts.
            _SetBeforeGetItemNum(rewardModelList);

            rewardService.GiveRewardList(rewardModelList, tx);
            // Finishing runs after the rewards are added to the transaction; both take effect on
            // commit.
            finishArenaService.Execute(tx);

            Observable.Return(Unit.Default)
                      .UsingConnectingOverlayWithoutBackgroundWith(_ => tx.Commit())
                      .RethrowIfSakashoException()
                      .ShowDialogIfGameException(ExceptionDialogType.Retry)
                      .Subscribe(_ => {
                          _EnqueueGetItemLog(rewardModelList);
                          // Logs the challenge snapshot read at the start of this method, with its
                          // retired flag and counts.
                          AnalysisLogManager.Enqueue(AnalysisLog_ARENA_END.Create(userArenaChallengeModel.IsRetired, userArenaChallengeModel.WinCount, userArenaChallengeModel.LoseCount));
                          AnalysisLogManager.SendQueued();

                          // Each reward's "new card" flag is judged against the possession
                          // captured before the grant.
                          List<ArenaRewardInfo> arenaRewardInfoList = rewardModelList.Select(rewardModel => _GetArenaRewardInfo(rewardModel, beforeGetItemUserCardPossession)).ToList();

                          // The egg open effect shows the rewards; its end event reopens landing
                          // through _OnRewardEffectEnd.
                          _arenaRewardEffectContainer.PlayEggOpenEffect(arenaRewardInfoList);
                      });
        }

        /// <summary>
        /// 取得アイテムのログをアナリティクスに送るため、付与前の各アイテムの保有量を保持しておく
        /// </summary>
        private void _SetBeforeGetItemNum(List<RewardModel> rewardList)
        {
            var userProfileModel = _userProfileService.CreateCurrentUserProfile().UserProfileModel;

            // 現在量が必要なアイテムの付与前量を保持
            _beforeDustNum = userProfileModel.DustNum;
            _beforeGemNum = _userVirtualCurrencyRepository.Get(100u).Balance;
            _beforeCoinNum = userProfileModel.CoinNum;
            _beforeArenaChipNum = userProfileModel.ArenaChipNum;

            // 付与量によって保有量を計算して変動させるものは、アイテムごとに付与前量を保持し、付与処理中に変動させる
            _beforeCardIdToNumMap = new Dictionary<uint, int>();
            _beforeTicketIdToNumMap = new Dictionary<uint, int>();
            // Each card or ticket id is recorded only on its first occurrence, so repeated rewards
            // of one id share a single starting count.
            for (int i = 0; i < rewardList.Count; i++)
            {
                var rewardModel = rewardList[i];

                if (rewardModel.Type == RewardType.Card)
                {
                    uint cardId = rewardModel.RewardId;
                    if (!_beforeCardIdToNumMap.ContainsKey(cardId))
                    {
                        UserCardPossessionModel userCardPossessionModel = _userCardPossessionRepository.CreateByCardId(cardId);

                        // No possession record counts as 0 held.
                        if (userCardPossessionModel == null)
                        {
                            _beforeCardIdToNumMap[cardId] = 0;
                        }
                        else
                        {
                            _beforeCardIdToNumMap[cardId] = userCardPossessionModel.Num;
                        }
                    }
                }
                else if (rewardModel.Type == RewardType.Ticket)
                {
                    uint ticketId = rewardModel.RewardId;
                    if (!_beforeTicketIdToNumMap.ContainsKey(ticketId))
                    {
                        UserItemModel userItemModel = _userItemRepository.CreateByItemId(ticketId);

                        if (userItemModel == null)
                        {
                            _beforeTicketIdToNumMap[ticketId] = 0;
                        }
                        else
                        {
                            _beforeTicketIdToNumMap[ticketId] = userItemModel.Num;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アイテム獲得ログをアナリティクスに送信するためのキューに入れる
        /// </summary>
        private void _EnqueueGetItemLog(List<RewardModel> rewardList)
        {
            // The scalars are copied, but the two maps are the same instances and are advanced in
            // place.
            int beforeDustNum = _beforeDustNum;
            int beforeGemNum = _beforeGemNum;
            int beforeCoinNum = _beforeCoinNum;
            int beforeArenaChipNum = _beforeArenaChipNum;
            Dictionary<uint, int> beforeTicketIdToNumMap = _beforeTicketIdToNumMap;
            Dictionary<uint, int> beforeCardIdToNumMap = _beforeCardIdToNumMap;

            // Keeps running totals. For example, card X held 2 with two rewards of 1 logs 3 and
            // then 4.
            for (int i = 0; i < rewardList.Count; i++)
            {
                var rewardModel = rewardList[i];
                int afterRewardItemNum = 0;

                switch (rewardModel.Type)
                {
                    case RewardType.Card:
                        // Card and ticket ids must already be in the maps from
                        // _SetBeforeGetItemNum, or the indexer throws KeyNotFoundException.
                        beforeCardIdToNumMap[rewardModel.RewardId] += rewardModel.RewardNum;
                        afterRewardItemNum = beforeCardIdToNumMap[rewardModel.RewardId];
                        break;
                    case RewardType.Dust:
                        beforeDustNum += rewardModel.RewardNum;
                        afterRewardItemNum = beforeDustNum;
                        break;
                    case RewardType.Gem:
                        beforeGemNum += rewardModel.RewardNum;
                        afterRewardItemNum = beforeGemNum;
                        break;
                    case RewardType.Coin:
                        beforeCoinNum += rewardModel.RewardNum;
                        afterRewardItemNum = beforeCoinNum;
                        break;
                    case RewardType.ArenaChip:
                        beforeArenaChipNum += rewardModel.RewardNum;
                        afterRewardItemNum = beforeArenaChipNum;
                        break;
                    case RewardType.Ticket:
                        beforeTicketIdToNumMap[rewardModel.RewardId] += rewardModel.RewardNum;
                        afterRewardItemNum = beforeTicketIdToNumMap[rewardModel.RewardId];
                        break;
                    // Other reward types are logged with an after-count of 0.
                    default:
                        break;
                }

                // 取得ログを送る
                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(
                    rewardModel,
                    0,
                    afterRewardItemNum
                ));
            }
        }

        /// <summary>
        /// 報酬情報構造体を作る
        /// </summary>
        private ArenaRewardInfo _GetArenaRewardInfo(RewardModel rewardModel, UserCardPossession userCardPossession)
        {
            RewardType rewardType = rewardModel.Type;
            uint rewardId = rewardModel.RewardId;
            int rewardNum = rewardModel.RewardNum;
            CardInfo cardInfo = null;
            bool isNewCard = false;

            switch (rewardType)
            {
                case RewardType.Card:
                    // Only card rewards get a CardInfo and a new-card flag; every other type keeps
                    // null and false.
                    cardInfo = CardInfo.Create(rewardId);
                    isNewCard = userCardPossession.IsNew(rewardId);
                    break;
                default:
                    break;
            }

            return new ArenaRewardInfo(
                rewardType,
                rewardId,
                rewardNum,
                cardInfo,
                isNewCard
            );
        }


        private void _OnRewardEffectEnd()
        {
            // Reopens landing with a zero transition and a sliding footer, reusing the previous
            // back callback. No completion callback is passed.
            ArenaLandingViewControllerParam param = new ArenaLandingViewControllerParam(new ArenaPointTransition(0, 0, 0, 0), ArenaMainFooter.AnimationTrigger.In, _arenaViewParam.onBackButtonClicked);
            Open(param);
        }

        private void _OnDeckDetailClicked()
        {
            onDeckDetailButtonClicked();
        }

        private void _OnArenaRewardClicked()
        {
            // The reward button builds page 1 of the mission controller.
            _missionController.BuildPage(1);
        }

        private void _OnArenaExplainSelectButtonClicked()
        {
            _modalWindowManager.Get<ArenaExplainSelectModalWindow>().Show();
        }

        private void _OnArenaChipButtonClicked()
        {
            _modalWindowManager.Get<CommonDescriptionModalWindow>().Show(
                LocalizationManager.Instance.GetText("ARENA_MODAL_DESCRIPTION_ARENA_CHIP_TITLE"),
                LocalizationManager.Instance.GetText("ARENA_MODAL_DESCRIPTION_ARENA_CHIP_BODY_TEXT"),
                ResourceManager.Instance.LoadLocalizedTexture<Texture>(ResourceManager.TextureType.CommonDescriptionImage, "thumb_arena_chip_description_image"));
        }

        private void _OnGemButtonClicked()
        {
            _ShowPurchaseModal();
        }

        private void _OnTokushohoButtonClicked()
        {
            // Opens the support site's legal notice target in the web view, with the subscription
            // tied to this component.
            Observable.ReturnUnit()
				    .ThrottleFirst(TimeSpan.FromSeconds(0.5))
                    .SelectMany(_ => _webView.Open(SakashoGetSupportSiteUrlProcess.Target.TokushoHo, string.Empty))
                    .Subscribe()
                    .AddTo(this);
        }

        private void _OnRetireButtonClicked()
        {
            _modalWindowManager.Get<ArenaRetireSelectModalWindow>().Show(_userArenaChallengeRepository.CreateSingleOrDefault());
        }

        private void _OnBattleRecordButtonClicked()
        {
            _modalWindowManager.Get<ArenaRecordsModalWindow>().Show(
                _userArenaTotalStatisticsRepository.CreateSingle(),
                _userArenaChallengeHistoryRepository.CreateAll()
                );
        }

        /// <summary>
        /// プロダクト一覧
        /// </summary>
        private void _ShowPurchaseModal()
        {
			// 利用規制
			if (_ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PURCHASE"))
			{
				return;
			}

            // The product list opens only when recovery finds no aborted transaction; a purchase
            // from it reloads the Arena scene.
            _StartRecoverProcess()
                .Subscribe(hasAbortedTransaction => {
                    if (!hasAbortedTransaction)
                    {
                        _purchaseController.ShowProductListWindow(_screenModalCanvasTransform,
                                                                  () => {
                                                                      SceneSwitcher.SwitchScene(
                                                                          Common.Scenes.Arena);
                                                                  });
                    }
                });
        }

		/// <summary>
		/// 必要に応じて、購入規制モーダルを表示する
		/// @return true: 購入規制モーダルを表示した／false: 表示しなかった
		/// </summary>
		private bool _ShowAccessDeniedModalIfNeeded(string prefix)
		{
			// Only the exact value "NO" allows purchasing; any other value, including a missing
			// one, shows the restriction modal.
			var canUse = _variousRepository.Value(prefix);

			if (canUse != "NO")
			{
				var candidateCurrentLanguage = LocalizationManager.Instance.GetCurrentLanguageString();

				var modal = _modalWindowManager.Get<CommonModalWindow>();
				// The title and body keys are the prefix plus "_TITLE_" or "_BODY_" and the
				// current language string.
				modal.Show
				(
					_variousRepository.Value(prefix + "_TITLE_" + candidateCurrentLanguage),
					_variousRepository.Value(prefix + "_BODY_" + candidateCurrentLanguage),
					CommonModalWindow.ModalType.Alert,
                    CommonModalWindow.BodyTextAreaSize.Small,
					() =>
					{
						modal.Hide();
					}
					, null, null, null, true
				);

				return true;
			}

			return false;
		}

        private IObservable<bool> _StartRecoverProcess()
        {
            // When the flag is true, the recovery check is skipped and false is emitted, which
            // callers treat as "no aborted transaction".
            if (_variousRepository.BoolValue("DENIED_ACCESS_PURCHASE"))
            {
                return Observable.Return(false);
            }
            return _purchaseController.StartRecoverCheckProcess(_screenModalCanvasTransform);
        }

        private void _OnClickGemErrorModalWindow(GachaModalWindow.Button button)
        {
            switch (button)
            {
                // Ok hides the error modal and rechecks the purchase restriction before opening
                // the product list on the modal manager's transform.
                case GachaModalWindow.Button.Ok:
                    _modalWindowManager.Get<GemErrorModalWindow>().Hide();
    
					// 利用規制
					if (_ShowAccessDeniedModalIfNeeded("DENIED_ACCESS_PURCHASE"))
					{
						break;
					}

                    _purchaseController.ShowProductListWindow(_modalWindowManager.CachedTransform,
                                                              () => {
                                                                  SceneSwitcher.SwitchScene(
                                                                      Common.Scenes.Arena);
                                                              });
                    break;
                case GachaModalWindow.Button.Cancel:
                    _modalWindowManager.Get<GemErrorModalWindow>().Hide();
                    break;
                // The legal button opens the legal page while the error modal stays shown.
                case GachaModalWindow.Button.Leagal:
                    _OnTokushohoButtonClicked();
                    break;
            }
        }


        // -----------------------------------------------------------------------------------
        // 内部クラス
        // -----------------------------------------------------------------------------------

        private class InternalPurchaseAndSaveProcess : IPurchaseProcess
        {
            /// <summary>
            /// Purchase step used by ReliablePurchaseProcess. It commits the transaction that
            /// _PayEntryFeeByGem has already filled with the entry state.
            /// </summary>
            private StorablePurshaseTransaction _tx;

            public InternalPurchaseAndSaveProcess(StorablePurshaseTransaction tx)
            {
                _tx = tx;
            }

            public IObservable<Balance[]> StartProcess(Product product)
            {
                // Defer postpones setting the fields and committing until subscription, so nothing
                // runs when StartProcess is merely called.
                return Observable.Defer(() => {
                    if (product == null)
                    {
                        // A null product fails the stream instead of committing.
                        return Observable.Throw<Balance[]>(new Exception("アリーナ入場料のproductがnullです"));
                    }

                    _tx.CurrencyId = _TARGET_VIRTUAL_CURRENCY.Id;
                    _tx.PurchaseNum = _QUANTITY_PER_ONCE;
                    _tx.ProductId = (int)product.ID;

                    // On commit the new balances are emitted to the purchase wrapper.
                    return _tx.Commit().RethrowIfSakashoException().Select(result => result.Balances);
                });
            }
        }
    }
}
