/*
 * Drives the Colosseum screen. It switches between the main view and the deck-select view, opens
 * the ranking and reward windows, and leaves for other scenes. Initialize must run first: it
 * stores the root controller and modal manager and attaches every UI event to a handler here. A
 * rank or event match click opens deck select, which sets _battleType and _deckSelectMatchMode.
 * Picking a deck either lists its banned cards or opens the confirm modal. Its Yes button calls
 * StartMatching, which saves the deck in a transaction and then hands _selectedUserDeck and
 * _battleType to the matching controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Colosseum.UI;
using Mana.GameComponent.Colosseum.UI.Common;
using Mana.GameComponent.Colosseum.UI.DeckSelect;
using Mana.GameComponent.Colosseum.UI.Main;
using Mana.GameComponent.Colosseum.UI.Ranking;
using Mana.GameComponent.Colosseum.UI.Reward;
using static Mana.GameComponent.Colosseum.UI.ViewState;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using static Mana.GameComponent.Common.UI.PvPViewState;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Mission.Controller;
using Mana.GameComponent.Tutorial;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Model.Colosseum;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.Colosseum.RankMatch;
using Mana.Model.Deck;
using Mana.Model.PlayerData;
using Mana.Model.SceneParameter;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;
using Mana.Resource;
using Mana.Service;
using Mana.Service.Banner;
using Mana.Service.Colosseum;
using Mana.Service.Deck.Logic;
using Mana.Service.Mission;
using Mana.TransactionObject;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.Controller
{
    // コロシアム画面の遷移を司るService的なもの
    public class ColosseumTransitionController : GameBehaviour
    {
        #region Serialize Fields

        /// <summary>
        /// Parent transform given to the main container when it shows the event beginning banner.
        /// </summary>
        [SerializeField]
        private Transform _canvasFrontTransform;                                // canvasFrontのTransform

        [SerializeField]
        private ColosseumMainContainer _mainContainer;                          // メイン画面のコンテナ

        [SerializeField]
        private ColosseumDeckSelectContainer _deckSelectContainer;              // デッキセレクト画面のコンテナ

        [SerializeField]
        private ColosseumHeaderContainer _headerContainer;
        [SerializeField]
        private ColosseumMainFooter _mainFooter;                                // メインフッター
        [SerializeField]
        private ColosseumDeckSelectFooter _deckSelectFooter;                    // デッキセレクト画面のフッター

        [SerializeField]
        private RankingWindow _rankingWindow;                                   // ランキングウインドウ
        [SerializeField]
        private PastRankingWindow _pastEventMatchRankingWindow;                 // イベントマッチ歴代ランキングウインドウ
        [SerializeField]
        private PastRankMatchRankingWindow _pastRankMatchRankingWindow;         // ランクマッチ歴代ランキングウインドウ
        [SerializeField]
        private RewardWindow _rewardWindow;                                     // 報酬ウインドウ

        /// <summary>
        /// This canvas and _basePanelCanvas are disabled by OnMissionClicked and re-enabled by the
        /// callback that Initialize hands to _missionController.
        /// </summary>
        [SerializeField]
        private Canvas _frontCanvas;                                            // フロント
        [SerializeField]
        private Canvas _basePanelCanvas;

        [SerializeField]
        private MissionController _missionController;
        #endregion

        /// <summary>
        /// Spawned on the first guardian detail request and then reused through
        /// _guardianDetailModalWindow.
        /// </summary>
        [SerializeField]
        private GameObject _guardianDetailModalWindowPrefab;

        #region readonly variable

        /// <summary>
        /// Initialized in Initialize and then used by both announce methods to open the information
        /// pages.
        /// </summary>
        private readonly SakashoWebView _webView = new SakashoWebView();

        #endregion

        #region instance variable

        private ModalWindowManager _modalWindowManager;
        private ColosseumSceneController _rootController;

        /// <summary>
        /// Set by ShowDeckSelect; the deck list's go-to-deck button reads it, so that button opens
        /// deck editing for the mode this deck select was opened with.
        /// </summary>
        private PvPViewState.MatchMode _deckSelectMatchMode;            // デッキセレクト時のマッチモード
        /// <summary>
        /// Derived from the match mode in ShowDeckSelect; SelectDeck uses it to pick the confirm
        /// modal type, StartMatching passes it to matching, and only EventBattle triggers the
        /// coming-soon check.
        /// </summary>
        private BattleType _battleType;                                 // バトルタイプ
        /// <summary>
        /// Written by SelectDeck and read by StartMatching, so the confirm modal's Yes button
        /// relies on SelectDeck having run first.
        /// </summary>
        private UserDeck _selectedUserDeck;                             // 選択中のューザーデッキ


        /// <summary>
        /// Passed to the header container so the header can lay itself out for Main or DeckSelect.
        /// </summary>
        private DisplayState _displayState;

        private GuardianDetailModalWindow _guardianDetailModalWindow = null;
        #endregion

        #region public function

        /// <summary>
        /// Every handler is attached with +=, so a second call would subscribe each handler again;
        /// call this once before any other public method.
        /// </summary>
        public void Initialize(ColosseumSceneController rootController, ModalWindowManager modalWindowManager)
        {
            _webView.Initialize();

            _rootController = rootController;
            _modalWindowManager = modalWindowManager;
            // The callback given here restores the two canvases that OnMissionClicked hides, so
            // the Colosseum UI comes back when the mission view is done.
            _missionController.Initialize(
                () =>
                {
                    _frontCanvas.enabled = true;
                    _basePanelCanvas.enabled = true;
                },
                modalWindowManager
            );

            // A rank match click opens deck select directly, while an event match click goes
            // through OnEventMatchClicked, which first refreshes the match panel.
            _mainContainer.onRankMatchClicked += ShowDeckSelect;
            _mainContainer.onEventMatchClicked += OnEventMatchClicked;
            _mainContainer.onPastRankingClicked += ShowEventMatchPastRankingWindow;
            _mainContainer.onRewardClicked += ShowEventMatchRewardWindow;
            _mainContainer.onRankMatchRewardClicked += ShowRankMatchRewardWindow;
            _mainContainer.onEventMatchAnnounceClicked += ShowEventMatchAnnounce;
            _mainContainer.onMissionClicked += OnMissionClicked;

            _rankingWindow.onEventMatchRewardClicked += ShowEventMatchRewardWindow;
            _rankingWindow.onEventMatchPastRankingClicked += ShowEventMatchPastRankingWindow;
            _rankingWindow.onRankMatchPastRankingClicked += ShowRankMatchPastRankingWindow;
            // The ranking window sets the footer to Ranking when it opens, so closing it puts the
            // footer back to Default.
            _rankingWindow.onClosed += () => { _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Default); };

            // The past-ranking Show methods set the footer to Default, so closing either
            // past-ranking window puts it back to Ranking.
            _pastEventMatchRankingWindow.onClosed += () => { _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Ranking); };
            _pastRankMatchRankingWindow.onClosed += () => { _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Ranking); };

            _mainFooter.onBackClicked += GoToMenu;
            _mainFooter.onRankingClicked += ShowRankingWindow;

            _deckSelectContainer.onDeckClicked += SelectDeck;
            _deckSelectContainer.onDeckCardClicked += (cardInfo) => _modalWindowManager.Get<CardDetailModalWindow>().Show(cardInfo, true);
            _deckSelectContainer.onGuardianClicked += _ShowGuardianDetail;
            // Uses the stored _deckSelectMatchMode, whereas the footer's edit button below passes
            // its own match mode.
            _deckSelectContainer.onGoToDeckButtonClicked += () => GoToDeck(_deckSelectMatchMode);

            _deckSelectFooter.onBackClicked += ShowMain;
            _deckSelectFooter.onDeckEditClicked += matchMode => GoToDeck(matchMode);

            // Sends the confirm modal's Yes, No and guardian events to StartMatching,
            // CloseDeckConfirm and _ShowGuardianDetail.
            _modalWindowManager.SetInitializer<ConfirmDeckModalWindow>(
                modalWindow =>
                {
                    modalWindow.onYesButtonClicked += StartMatching;
                    modalWindow.onNoButtonClicked += CloseDeckConfirm;
                    modalWindow.onGuardianClicked += _ShowGuardianDetail;
                }
            );

            var userEventMatch = _rootController.EventMatchController.CurrentUserEventMatch;
            var eventMatchModel = _rootController.EventMatchController.CurrentEventMatchModel;

            _mainContainer.Initialize(_modalWindowManager, _rootController.ServiceManager.EventMatchService);
            _headerContainer.Initialize();
            _mainFooter.Initialize();
            _deckSelectFooter.Initialize();

            // The deck list is built once here and handed to the deck-select container, which
            // keeps it.
            var userDeckList = _rootController.DeckController.CreateUserDeckList();

            _deckSelectContainer.Initialize(userDeckList);

            // On OK, the retry modal resets the current user event match for the event's match
            // type, queues it into a new transaction and commits that transaction behind a
            // connecting overlay.
            _modalWindowManager.SetInitializer<EventMatchRetryModalWindow>(
                modalWindow =>
                {
                    modalWindow.onClickOK += () =>
                    {
                        // リトライ時の処理
                        _rootController.EventMatchController.CurrentUserEventMatch.GetModel().Reset(_rootController.EventMatchController.CurrentEventMatchModel.EventMatchType);

                        // トランザクション開始
                        var tx = new StorableDaoTransaction();

                        // Store is given tx; the write is sent by tx.Commit, which runs inside the
                        // overlay step below.
                        _rootController.ServiceManager.EventMatchService.Store(_rootController.EventMatchController.CurrentUserEventMatch.GetModel(), tx);

                        // Subscribe has only an onNext handler, so the modal hides and the click
                        // animation replays only after the commit succeeds; a game exception shows
                        // a retry dialog instead.
                        Observable.ReturnUnit()
                            .UsingConnectingOverlayWith(_ => tx.Commit())
                            .RethrowIfSakashoException()
                            .ShowDialogIfGameException(ExceptionDialogType.Retry)
                            .Subscribe(
                                _ =>
                                {
                                    modalWindow.Hide();
                                    _mainContainer.PlayEventMatchClieckedAnimation();
                                }
                            );
                    };
                });
        }

        #endregion

        #region 画面遷移処理

        // 前に表示を行っていたマッチのタイプごとの処理を行う
        public void ShowMain(PvPViewState.MatchMode previousMatchMode)
        {
            // The container is activated only when it is inactive in the hierarchy, so returning
            // from deck select does not toggle an already active object.
            if (!_mainContainer.CachedGameObject.activeInHierarchy)
            {
                _mainContainer.CachedGameObject.SetActive(true);
            }

            // Set before _headerContainer.Show so the header lays itself out for the main view.
            _displayState = DisplayState.Main;

            // Points the base back key at the main footer's back handler, which Initialize bound
            // to GoToMenu.
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.OnBackClicked);

            var userEventMatch = _rootController.EventMatchController.CurrentUserEventMatch;
            var eventMatchModel = _rootController.EventMatchController.CurrentEventMatchModel;

            _mainContainer.Show(previousMatchMode, eventMatchModel, userEventMatch);
            _deckSelectContainer.Hide();

            _headerContainer.Show(_displayState);
            _mainFooter.Show(previousMatchMode);
            _deckSelectFooter.Hide();

            // タッチガードがついていることがあるので解除する
            GameSingleton<TouchGuardManager>.Instance.Clear();

            // コロシアムの利用停止モーダルを表示している間はチュートリアルを表示しない
            if (_ShowAccessDeniedModalIfNeeded())
            {
                return;
            }

            // The tutorial runs first, and the beginning banner follows it, either as the
            // tutorial's callback or directly.
            _SeqShowTutorial();
        }

        // ガーディアンの詳細モーダルを表示
        private void _ShowGuardianDetail(DeckBaseContainer deckBaseContainer)
        {
            // Both the deck-select container and the confirm modal route here, and each passes the
            // container whose deck supplies the guardian and alliance.
            var selectedDeck = deckBaseContainer.GetDeck();

            var guardianModel = selectedDeck.SelectedGuardianModel;         // ガーディアンマスターデータ
            var allianceModel = selectedDeck.AllianceModel;                 // 盟約マスターデータ

            // スキル説明用のスキルを作る
            var skillModel = _rootController.ServiceManager.SkillRepository.CreateById(guardianModel.SkillId);

            // Every skill keyword is keyed by its Key for BattleSkill; ToDictionary throws if two
            // keywords share a Key.
            var skillKeywordDummyShowModel = _rootController.ServiceManager.SkillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e);
            var skill = new BattleSkill(skillModel, skillKeywordDummyShowModel);


            if (_guardianDetailModalWindow == null)
            {
                // The handler is attached inside the null check, so it is attached once, when the
                // window is first spawned under the modal manager's parent.
                _guardianDetailModalWindow = CommonUITools.SpawnPrefab<GuardianDetailModalWindow>(_guardianDetailModalWindowPrefab, _modalWindowManager.CachedTransform.parent);

                _guardianDetailModalWindow.onDescriptionAreaClicked += (__guardianModel, __allianceModel, __battleSkill) => _modalWindowManager.Get<SkillDetailModalWindow>().Show(__guardianModel.GuardianPowerName, __battleSkill.ReferredCardInfoList, __battleSkill.ReferredKeywordInfoList);
            }
            // Moving the window to the last sibling makes Unity UI draw it over the other windows
            // under the same parent.
            _guardianDetailModalWindow.CachedTransform.SetAsLastSibling();

            // モーダルを表示
            _guardianDetailModalWindow.Show(guardianModel, allianceModel, skill);
        }

        // コロシアムの利用停止モーダルを表示する必要があればする
        private bool _ShowAccessDeniedModalIfNeeded()
        {
            var variousRepository = new VariousRepository();

            // The comparison is ordinal and case-sensitive: only exactly "NO" leaves the service
            // open, so "no" or any other value counts as stopped.
            var isJ1L3ServiceStopped = variousRepository.Value("DENIED_ACCESS_PVP") != "NO";

            if (isJ1L3ServiceStopped)
            {
                // The title and body keys get the current language string appended, so each
                // language reads its own pair of values.
                var currentLanguage = GameSingleton<LocalizationManager>.Instance.GetCurrentLanguageString();
                var commonModalWindow = _modalWindowManager.Get<CommonModalWindow>();
                commonModalWindow.Initialize();
                // Closing this alert switches to the main menu, so the user cannot stay in the
                // Colosseum while access is denied.
                commonModalWindow.Show(
                    variousRepository.Value("DENIED_ACCESS_PVP_TITLE_" + currentLanguage),
                    variousRepository.Value("DENIED_ACCESS_PVP_BODY_" + currentLanguage),
                    CommonModalWindow.ModalType.Alert,
                    CommonModalWindow.BodyTextAreaSize.Small,
                    () => SceneSwitcher.SwitchScene(Scenes.MainMenu),
                    null, null, null, true);
                // Returning true makes ShowMain return before the tutorial and banner sequence.
                return true;
            }
            return false;
        }

        // 初回起動時のみのチュートリアル
        private void _SeqShowTutorial()
        {
            // _SeqShowEventBeginning is passed as the tutorial's callback, so the banner waits for
            // the tutorial. The tutorial is marked complete right after ShowTutorial is called.
            if (!GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.Colosseum))
            {
                // コロシアムのチュートリアルを表示
                _rootController.TutorialController.ShowTutorial(
                    TutorialEventTrigger.ColosseumFirstLanding, 0, _SeqShowEventBeginning);

                // 表示が完了したら、フラグを完了状態に変更する
                GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.Colosseum);
            }
            else
            {
                // With the tutorial already finished, the banner check runs at once.
                _SeqShowEventBeginning();
            }
        }

        private void _SeqShowEventBeginning()
        {
            // SetShowBegginingBanner records the display, so the banner is not shown again while
            // NeedShowBegginingBanner returns false.
            if (_rootController.NeedShowBegginingBanner())
            {
                var eventMatch = _rootController.ServiceManager.EventMatchService.CurrentEventMatch(
                    _rootController.CurrentDateTime);

                // When a banner is due, a current event match must exist; its ID picks the banner
                // to show.
                MANA_ASSERT.IsNotNull(eventMatch);

                _mainContainer.ShowBeginningBanner(eventMatch.ID, _canvasFrontTransform);
                _rootController.SetShowBegginingBanner();
            }
        }

        /// <summary>
        /// Refreshes the root controller's match panel before opening deck select for the clicked
        /// mode.
        /// </summary>
        public void OnEventMatchClicked(PvPViewState.MatchMode matchMode)
        {
            var userEventMatch = _rootController.EventMatchController.CurrentUserEventMatch;
            var eventMatchModel = _rootController.EventMatchController.CurrentEventMatchModel;

            _rootController.UpdateMatchPanel();

            ShowDeckSelect(matchMode);
        }

        // デッキセレクト作成
        public void ShowDeckSelect(PvPViewState.MatchMode matchMode)
        {
            // Both fields are written before the switch, so an invalid mode throws after they and
            // the back key have already been changed.
            _displayState = DisplayState.DeckSelect;
            _deckSelectMatchMode = matchMode;

            // デッキセレクト画面でのボタンとレイアウトを調整する
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_deckSelectFooter.OnBackClicked);

            switch (matchMode)
            {
                case PvPViewState.MatchMode.RankMatch:
                    // ランクマッチの場合
                    _battleType = BattleType.RankBattle;
                    break;
                case PvPViewState.MatchMode.EventMatch:
                    // イベントマッチの場合
                    _battleType = BattleType.EventBattle;

                    // 初回のみなのでチュートリアルをマスタに依存して作る
                    var currentEventID = _rootController.EventMatchController.CurrentEventMatchModel.ID;
                    // Completion is keyed by the event ID string, so each new event shows its deck
                    // tutorial once; an event with ID 12 checks and completes "12".
                    if (!GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.ColosseumEvent, currentEventID.ToString()))
                    {
                        _rootController.TutorialController.ShowTutorial(TutorialEventTrigger.ColosseumEventDeckFirstLanding, currentEventID);

                        // 表示が完了したら、フラグを完了状態に変更する
                        GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.ColosseumEvent, currentEventID.ToString());
                    }

                    break;
                default:
                    // Only RankMatch and EventMatch are accepted.
                    throw new Exception("invalid match mode : " + matchMode);
            }

            // ヘッダー設定
            _deckSelectContainer.Show();
            // The scroll is reset each time deck select opens, so the list starts at its top.
            _deckSelectContainer.ResetScrollPosition();

            _mainContainer.Hide();
            _headerContainer.Show(_displayState);
            _mainFooter.Hide();
            _deckSelectFooter.Show(matchMode);

            // タッチガードがついていることがあるので解除する
            GameSingleton<TouchGuardManager>.Instance.Clear();
        }

        // デッキが選択した時
        public void SelectDeck(UserDeck userDeck)
        {
            // The deck is stored before the ban check, so a deck that gets rejected here still
            // becomes _selectedUserDeck.
            _selectedUserDeck = userDeck;

            // A deck is blocked when its ban cache is non-empty or it holds a card that is invalid
            // for its guardian; instead of the confirm modal, only the names of the offending
            // cards are shown.
            if (_selectedUserDeck.BanCardInfoListCache.Count > 0 || _selectedUserDeck.HasInvalidDeckGuardianIdCard())
            {
                var banCardList     = _selectedUserDeck.BanCardInfoListCache.ToList();
                banCardList.AddRange(_selectedUserDeck.GetInvalidDeckGuardianIdCardList());
                // Duplicates are removed by card ID, keeping the first entry. A card with ID 5
                // that is both banned and guardian-invalid appears once.
                banCardList = banCardList.GroupBy(cardInfo => cardInfo.ID).Select(g => g.First()).ToList();

                var banCardNameList = new List<string>();

                for (var i = 0; i < banCardList.Count; i++)
                {
                    banCardNameList.Add(banCardList[i].Name);
                }

                _modalWindowManager.Get<DeckBanCardListModalWindow>().Show(banCardNameList);
            }
            else
            {
                // Defaults to the Rank type with empty text. Both switch cases overwrite them, and
                // any other battle type keeps the defaults.
                var modalType    = ConfirmDeckModalWindow.ModalType.Rank;
                var gameModeText = string.Empty;

                switch (_battleType)
                {
                    case BattleType.RankBattle:
                        modalType = ConfirmDeckModalWindow.ModalType.Rank;
                        gameModeText = _rootController.RankMatchControlller.GetCurrentRankText();
                        break;
                    case BattleType.EventBattle:
                        modalType = ConfirmDeckModalWindow.ModalType.Event;

                        var eventController = _rootController.EventMatchController;
                        // The event name and league name are joined by one space.
                        gameModeText = $"{eventController.CurrentEventMatchModel.EventName} {eventController.CurrentEventLeagueModel.LeagueName}";
                        break;
                }

                _modalWindowManager.Get<ConfirmDeckModalWindow>().Show(modalType, userDeck, gameModeText);
            }
        }

        // 選択決定ダイアログで「いいえ」を押した場合
        public void CloseDeckConfirm()
        {
            _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();
        }

        // 選択決定ダイアログで「はい」を押した場合
        public void StartMatching()
        {
            //マッチングモーダル表示前
            _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();


            //コミングスーングなら処理を抜ける
            if (_ShowCommingSoonDialogIfNeeded())
            {
                // The confirm modal is already hidden, so returning here leaves only the
                // coming-soon dialog on screen.
                return;
            }
            
            //開始ボタンが押されたら日付を設定
            var current = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime().ToString();
            // The deck gets the current time string before saving, and the saved deck carries it.
            _selectedUserDeck.LastBattleDateTime = current;
            // デッキの保存時にトランザクションを生成
            var service = new SaveDeckService(_selectedUserDeck, _rootController.ServiceManager.DeckService, false);
            var tx = new StorableDaoTransaction();
            service.Execute(tx);

            // Runs only after a successful commit. The deck display order and scroll are refreshed
            // first, and matching starts only if no data update is required.
            Observable.Return(Unit.Default)
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(
                    _ =>
                    {
                        // マッチングのトランザクションが終了した後の処理
                        _deckSelectContainer.UpdateUserDeckDisplayOrder();
                        _deckSelectContainer.ResetScrollPosition();

                        var tran = GameSingleton<TransactionManagerProxy>.Instance;
                        // When a data update is required, the update dialog is shown and matching
                        // does not start.
                        if (tran.isRequiredUpdateData())
                        {
                            tran.ShowDialogIfRequiredUpdateData();
                            return;
                        }

                        // マッチングの紐付き情報を作成する
                        var param = _rootController.CreateMatchingParam(_battleType);

                        // マッチング開始
                        _rootController.MatchingController.StartMatching(_selectedUserDeck, _battleType, param);
                    });
        }

        // コミングスーン画面を表示する
        private bool _ShowCommingSoonDialogIfNeeded()
        {
            // Only event battles can be coming soon; rank battles always go on to matching.
            if (_battleType != BattleType.EventBattle) return false;

            // Without an opened event match at the current time, the dialog is shown; closing it
            // reloads the Colosseum scene.
            var eventModel = _rootController.ServiceManager.EventMatchService.CurrentOpenedEventMatch(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
            if (eventModel != null) return false;


            var dialog = _modalWindowManager.Get<CommonModalWindow>();
            dialog.Show("", GameSingleton<LocalizationManager>.Instance.GetText("COLOSSEUM_MAIN_RANK_EXPLAN_COMINGSOON_TEXT"), CommonModalWindow.ModalType.Alert, CommonModalWindow.BodyTextAreaSize.Small, () => SceneSwitcher.SwitchScene(Scenes.Colosseum), null, null, null, false);

            return true;
        }

        #endregion

        #region モーダル表示

        // ランキングダイアログを表示する
        public void ShowRankingWindow()
        {
            // The window variant is chosen by whether the user is in rank S.
            var userRankMatchModel = _rootController.RankMatchControlller.CurrentUserRankMatchModel;

            _rankingWindow.ShowByRankS(userRankMatchModel.IsRankS);

            // Without a current event match, the event match ranking button is disabled.
            if (_rootController.EventMatchController.CurrentEventMatchModel == null)
            {
                _rankingWindow.DisableEventMatchRankingButton();
            }

            // The footer stays in the Ranking state until the window's onClosed handler resets it
            // to Default.
            _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Ranking);
        }

        // イベントマッチ歴代ランキングウィンドウを表示する
        public void ShowEventMatchPastRankingWindow()
        {
            var pastRankingList = _rootController.EventMatchController.GetPastRankingList();

            _pastEventMatchRankingWindow.Show(pastRankingList);
            // While a past-ranking window is open the footer is in the Default state; its onClosed
            // handler sets Ranking again.
            _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Default);
        }

        // ランクマッチ歴代ランキングウィンドウを表示する
        public void ShowRankMatchPastRankingWindow()
        {
            var pastRankMatchList = _rootController.RankMatchControlller.GetPastUserRankMatchList();

            _pastRankMatchRankingWindow.Show(pastRankMatchList);
            _mainFooter.SetState(ColosseumMainFooter.MainFooterState.Default);
        }

        // ランクマッチ報酬ウィンドウを表示する
        public void ShowRankMatchRewardWindow()
        {
            var userRankMatchModel = _rootController.RankMatchControlller.CurrentUserRankMatchModel;

            // The ranking order stays 0 unless the user is in rank S and the ranking service
            // returns self rank data.
            uint currentRankingOrder = 0;
            if (userRankMatchModel.IsRankS)
            {
                var currentTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
                var rankMatchService = _rootController.ServiceManager.RankMatchService;
                var rankMatchModel = rankMatchService.CurrentOpendRankMatch(currentTime);
                var rankingService = _rootController.ServiceManager.RankingService;
                var userProfileService = new UserProfileService();
                // Looks up the user's own rank in the ranking keyed by the currently opened rank
                // match's UniqueKey.
                RankData rankData = rankingService.GetSelfRankData(userProfileService.CreateCurrentUserProfile(), rankMatchModel.UniqueKey);
                currentRankingOrder = (uint)(rankData != null ? rankData.Rank : 0);
            }

            var viewableRewardList = _rootController.ServiceManager.RankMatchService.GetViewableRewardListByRankMatchIdAndMaxRank(userRankMatchModel.RankMatchId, userRankMatchModel.MaxRank);

            // Rewards are ordered by RankId, then MaxOrder. The first one that
            // IsTargetRankMatchReward accepts for the user's max rank and current order becomes
            // the target.
            var tragetRewardModel = viewableRewardList
                .OrderBy(rankMatchReward => rankMatchReward.RankId)
                .ThenBy(rankMatchReward => rankMatchReward.MaxOrder)
                .FirstOrDefault(rankMatchReward => rankMatchReward.IsTargetRankMatchReward(userRankMatchModel.MaxRank, currentRankingOrder));

            var wasReached = true;
            uint targetRewardId;
            // If no reward matches, the last reward in the unsorted list is highlighted as not
            // reached. Last() throws when the list is empty.
            if (tragetRewardModel == null)
            {
                targetRewardId = viewableRewardList.Last().Id;
                wasReached = false;
            }
            else
            {
                targetRewardId = tragetRewardModel.Id;
            }

            // The window gets the whole list in its original order, not the sorted one.
            var rewardList = viewableRewardList.Select(rankMatchReward => rankMatchReward.ToRankingReward()).ToList();

            _rewardWindow.Show(rewardList, "COLOSSEUM_MODAL_RANK_MATCH_REWARD_TITLE", targetRewardId, wasReached, userRankMatchModel.IsRankS);
        }

        // イベントマッチ報酬ウィンドウを表示する
        public void ShowEventMatchRewardWindow()
        {
            // Event rewards have no target: id 0 and not reached, and the rank-S flag is false.
            var rewardList = _rootController.EventMatchController.CurrentUserEventMatch.RewardList.Select(rankMatchReward => rankMatchReward.ToRankingReward()).ToList();
            _rewardWindow.Show(rewardList,
                "COLOSSEUM_MODAL_REWARD_TITLE", 0, false, false);
        }

        #endregion

        #region 外部へのシーン遷移

        // メニュー画面へ遷移
        public void GoToMenu()
        {
            SceneSwitcher.SwitchScene(Scenes.MainMenu);
        }

        // デッキ編集画面へ遷移
        public void GoToDeck(PvPViewState.MatchMode matchMode)
        {
            // Modes other than RankMatch and EventMatch map to Landing. The Colosseum scene
            // parameter carries the state to return with after deck editing.
            var state = ColosseumSceneParam.State.Landing;
            if (matchMode == PvPViewState.MatchMode.RankMatch)
            {
                state = ColosseumSceneParam.State.RankDeck;
            }
            else if (matchMode == PvPViewState.MatchMode.EventMatch)
            {
                state = ColosseumSceneParam.State.EventDeck;
            }
            var sceneParam = new ColosseumSceneParam(state);
            var param = new DeckSceneParam(DeckSceneParam.SceneType.DeckSelect, Scenes.Colosseum, sceneParam);
            SceneSwitcher.SwitchScene(Scenes.Deck, param);
        }

        // バトル画面へ遷移
        public void GoToBattle()
        {
            SceneSwitcher.SwitchScene(Scenes.MainMenu);
        }

        #endregion

        #region mission

        public void OnMissionClicked()
        {
            // Hides the Colosseum canvases while the mission view is shown; the callback from
            // Initialize restores them.
            _frontCanvas.enabled = false;
            _basePanelCanvas.enabled = false;

            _missionController.BuildPage(0);
        }

        #endregion

        #region banner

        public void OnBannerClicked()
        {
            // The first valid banner's Param1 names the localized tutorial sprite; with no
            // banners, null is passed to LoadLocalizedSprite.
            var bannerService = new BannerService(null);
            var bannerModelList = bannerService.CreateValidBannerListForRankMatchReward();
            var param1 = bannerModelList.Count > 0 ? bannerModelList[0].Param1 : null;
            Sprite sprite = ResourceManager.Instance.LoadLocalizedSprite(ResourceManager.TextureType.Tutorial, param1);

            var modalWindow = _modalWindowManager.Get<DescriptionModalWindow>();
            modalWindow.Show(GameSingleton<LocalizationManager>.Instance.GetText("RANKMATCH_REWARD_MODAL_TITLE"),
                GameSingleton<LocalizationManager>.Instance.GetText("RANKMATCH_REWARD_MODAL_DESC"),
                sprite);
        }

        #endregion

        #region お知らせ
        // お知らせウィンドウを表示する
        public void ShowEventMatchAnnounce()
        {
            // AddTo(this) ties the subscription's lifetime to this component. The touch guard is
            // cleared so the screen stays usable.
            _webView.Open(SakashoGetSupportSiteUrlProcess.Target.Information).Subscribe().AddTo(this);

            GameSingleton<TouchGuardManager>.Instance.Clear();            
        }

        // お知らせ詳細ウィンドウを表示
        public void ShowInformationDetail(string keyName)
        {
            // keyName is passed on as the detail page's key.
            _webView.Open(SakashoGetSupportSiteUrlProcess.Target.InformationDetail, keyName).Subscribe().AddTo(this);

            GameSingleton<TouchGuardManager>.Instance.Clear();
        }
        #endregion
    }
}
