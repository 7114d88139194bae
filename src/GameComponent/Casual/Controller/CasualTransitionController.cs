/*
 * Runs the casual-play screen: it switches between a main view and a deck-select view, routes
 * button and modal events, and starts free or private matching. Initialize must run first. It
 * wires every container, footer and modal event, initializes the subviews, builds the deck list,
 * and caches the profile and rank that room creation and joining pass on. ShowDeckSelect stores
 * the match mode in a field, and SelectDeck stores the chosen deck. StartMatching saves that
 * deck's last battle time and then branches on the stored mode, either to free matching or to the
 * room window. The matching work itself is done by controllers reached through the root
 * controller, while the later public methods update the room window or show errors.
 */
using MIDEFEN.Repository;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.Matching;
using static Mana.GameComponent.Common.UI.PvPViewState;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Tutorial;
using static Mana.GameComponent.Casual.UI.ViewState;
using Mana.GameComponent.Casual.UI.Common;
using Mana.GameComponent.Casual.UI.DeckSelect;
using Mana.GameComponent.Casual.UI.Main;
using Mana.GameComponent.Casual.UI.PrivateMatch;
using Mana.Model.Battle;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Model.Tutorial;
using Mana.Repository.MasterData;
using Mana.Service.Deck.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Mana.Model.Battle.Skill;

namespace Mana.GameComponent.Casual.Controller
{
    /// <summary>
    /// Holds the shared state of the casual flow; most public methods read fields that only
    /// Initialize, ShowDeckSelect or SelectDeck fill in, so they assume those have run.
    /// </summary>
    public class CasualTransitionController : GameBehaviour
    {
        /// <summary>
        /// View references assigned in the Unity inspector; Initialize subscribes to their events
        /// and calls their Initialize methods, so each must be assigned.
        /// </summary>
        [SerializeField]
        private CasualMainContainer _mainContainer;

        [SerializeField]
        private CasualDeckSelectContainer _deckSelectContainer;

        [SerializeField]
        private CasualHeaderContainer _headerContainer;

        [SerializeField]
        private CasualMainFooter _mainFooter;

        [SerializeField]
        private CasualDeckSelectFooter _deckSelectFooter;

        [SerializeField]
        private RoomCreateModalWindow _roomCreateModalWindow;

        [SerializeField]
        private RoomErrorModalWindow _roomErrorModalWindow;

        private CasualSceneController _rootController;
        /// <summary>
        /// Set by ShowDeckSelect and read later by SelectDeck, StartMatching and the go-to-deck
        /// button, so the confirm modal type and the matching branch follow the mode in which the
        /// deck list was last opened.
        /// </summary>
        private MatchMode _deckSelectMatchMode;
        /// <summary>
        /// Set by SelectDeck even when the deck is rejected for banned cards; StartMatching,
        /// CreatePrivateRoom and JoinPrivateRoom assume a deck has been chosen.
        /// </summary>
        private UserDeck _selectedUserDeck;
        /// <summary>
        /// Profile and rank are built once in Initialize and passed unchanged to every room create
        /// and join call.
        /// </summary>
        private UserProfile _userProfile;
        private RankModel _userRank;
        private ModalWindowManager _modalWindowManager;
        /// <summary>
        /// Passed to the header so it can lay itself out for the current view.
        /// </summary>
        private DisplayState _displayState;

        /// <summary>
        /// Captured once in Initialize and used for the rank lookup; StartMatching reads a fresh
        /// time instead of this value.
        /// </summary>
        public DateTime CurrentDateTime { get; private set; }

        /// <summary>
        /// Wires events before initializing the views, then builds the deck list and caches profile
        /// and rank; the Show methods depend on all of this.
        /// </summary>
        public void Initialize(CasualSceneController rootController, ModalWindowManager modalWindowManager)
        {
            CurrentDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            _rootController = rootController;
            _modalWindowManager = modalWindowManager;

            // 各コンテナのボタンイベント設定
            _mainContainer.onFreeMatchClicked += ShowDeckSelect;
            // Both main buttons lead to ShowDeckSelect, and the event's MatchMode argument decides
            // which mode the deck list opens in.
            _mainContainer.onPrivateMatchClicked += ShowDeckSelect;
            _deckSelectContainer.onDeckClicked += SelectDeck;
            _deckSelectContainer.onDeckCardClicked += (cardInfo) => {
                _modalWindowManager.Get<CardDetailModalWindow>().Show(cardInfo, true);
            };
            _deckSelectContainer.onGuardianClicked += _ShowGuardianDetail;
            // Reads _deckSelectMatchMode at click time, so the deck scene returns to whichever
            // mode is currently shown.
            _deckSelectContainer.onGoToDeckButtonClicked += () => {
                GoToDeck(_deckSelectMatchMode);
            };
            _mainFooter.onBackClicked += GoToMenu;
            // Two handlers share the back event and run in subscription order: ShowMain first,
            // then private matching is cancelled whatever the mode, because the second handler
            // ignores its argument.
            _deckSelectFooter.onBackClicked += ShowMain;
            _deckSelectFooter.onBackClicked += (_) =>
            {
                _rootController.PrivateMatchingController.CancelMatching();
            };
            _deckSelectFooter.onDeckEditClicked += (matchMode) => 
            {   
                GoToDeck(matchMode);
            };

            // モーダルウィンドウのイベントハンドラ設定
            _modalWindowManager.SetInitializer<ConfirmDeckModalWindow>((modalWindow) => {
                // Registered as an initializer, so the handlers are attached to whichever
                // ConfirmDeckModalWindow instance the manager supplies instead of to a serialized
                // field.
                modalWindow.onYesButtonClicked += StartMatching;
                modalWindow.onNoButtonClicked += CloseDeckConfirm;
                modalWindow.onGuardianClicked += _ShowGuardianDetail;
            });

            _modalWindowManager.SetInitializer<GuardianDetailModalWindow>((modalWindow) => {
                modalWindow.onDescriptionAreaClicked += (guardianModel, allianceModel, battleSkill) => {
                    // Opens the skill detail titled with the guardian power name, listing the
                    // cards and keywords the battle skill refers to.
                    _modalWindowManager.Get<SkillDetailModalWindow>().Show(guardianModel.GuardianPowerName, battleSkill.ReferredCardInfoList, battleSkill.ReferredKeywordInfoList);
                };
            });

            // ルーム作成、参加イベント
            _roomCreateModalWindow.onRoomCreateClicked += CreatePrivateRoom;
            // Joining uses the typed room number, and join failures are routed to
            // ShowJoinRoomError.
            _roomCreateModalWindow.onRoomNumberInput += JoinPrivateRoom;
            _roomCreateModalWindow.onJoinRoomError += ShowJoinRoomError;

            _mainContainer.Initialize();
            _mainFooter.Initialize();
            _deckSelectFooter.Initialize();
            _roomCreateModalWindow.Initialize();
            _roomErrorModalWindow.Initialize();

            // The deck list is built only here; after a match starts it is reordered in place
            // through UpdateUserDeckDisplayOrder.
            var userDecks = _rootController.DeckController.CreateUserDeckList();
            _deckSelectContainer.Initialize(userDecks);
            // 現在のユーザープロフィール情報を取得
            _userProfile = _rootController.ServiceManager.UserProfileService.CreateCurrentUserProfile();
            // 現在のユーザーランキング情報を取得
            _userRank = _rootController.ServiceManager.UserProfileService.CreateCurrentUserRank(CurrentDateTime);
        }

        /// <summary>
        /// Maps the scene parameter to a starting view; the two deck-select types also activate the
        /// matching listener through ShowDeckSelect.
        /// </summary>
        public void ShowInit(CasualSceneParam.SceneType sceneType)
        {
            switch (sceneType)
            {
                case CasualSceneParam.SceneType.FreeMatchDeckSelect:
                    ShowDeckSelect(MatchMode.FreeMatch);
                    break;
                case CasualSceneParam.SceneType.PrivateMatchDeckSelect:
                    ShowDeckSelect(MatchMode.PrivateMatch);
                    break;
                default: // CasualSceneParam.SceneType.CasualMainと、CasualSceneParamパラメータが未指定の場合はメインを表示する
                    ShowMain(MatchMode.None);
                    break;
            }
        }

        /// <summary>
        /// The previous mode, None by default, is handed to the main container and footer. The
        /// views are switched before the access check, so a denied-access modal appears over the
        /// main view.
        /// </summary>
        public void ShowMain(MatchMode previousMatchMode = default(MatchMode))
        {
            _displayState = DisplayState.Main;
            // Device back on this view goes through the main footer's back handler, which
            // Initialize wired to GoToMenu.
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_mainFooter.OnBackClicked);

            _mainContainer.Show(previousMatchMode);
            _deckSelectContainer.Hide();

            _headerContainer.Show(_displayState);
            _mainFooter.Show(previousMatchMode);
            _deckSelectFooter.Hide();

            // When access is denied, the tutorial and the touch-guard clear are skipped and only
            // the modal's OK path leaves the screen.
            if (_ShowAccessDeniedModalIfNeeded())
            {
                return;
            }

            // The tutorial is marked complete right after it is requested, so the first-landing
            // tutorial is triggered at most once per completion record.
            if (!GameSingleton<TutorialManager>.Instance.IsFinished(TutorialManager.TutorialKey.Casual))
            {
                _rootController.TutorialController.ShowTutorial(TutorialEventTrigger.CasualFirstLanding);
                GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.Casual);
            }

            GameSingleton<TouchGuardManager>.Instance.Clear();
        }

        /// <summary>
        /// Any flag value other than exactly "NO" counts as denied. The title and body keys are
        /// suffixed with the current language string, for example "DENIED_ACCESS_PVP_TITLE_" plus
        /// that string. The return value tells ShowMain to stop.
        /// </summary>
        private bool _ShowAccessDeniedModalIfNeeded()
        {
            var repository = new VariousRepository();
            var deniedFlag = repository.Value("DENIED_ACCESS_PVP");

            if (deniedFlag != "NO")
            {
                var languageString = GameSingleton<LocalizationManager>.Instance.GetCurrentLanguageString();

                var commonModalWindow = _modalWindowManager.Get<CommonModalWindow>();

                commonModalWindow.Initialize();
                commonModalWindow.Show(
                    titleText: repository.Value("DENIED_ACCESS_PVP_TITLE_" + languageString),
                    bodyText: repository.Value("DENIED_ACCESS_PVP_BODY_" + languageString),
                    modalType: CommonModalWindow.ModalType.Alert,
                    bodyTextAreaSize: CommonModalWindow.BodyTextAreaSize.Small,
                    onOK: () =>
                {
                    // The alert's only exit sends the player back to the main menu.
                    SceneSwitcher.SwitchScene(Scenes.MainMenu);
                }
                );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only FreeMatch and PrivateMatch activate a listener; None or any other mode does
        /// nothing.
        /// </summary>
        public void ActivateListner(MatchMode matchMode)
        {
            switch (matchMode)
            {
                case MatchMode.FreeMatch:
                    _rootController.FreeMatchingController.ActivateListner();
                    break;
                case MatchMode.PrivateMatch:
                    _rootController.PrivateMatchingController.ActivateListner();
                    break;
            }
            
        }
        /// <summary>
        /// The listener is activated before any view changes, and the mode is stored for the later
        /// SelectDeck and StartMatching calls.
        /// </summary>
        public void ShowDeckSelect(MatchMode matchMode)
        {
            ActivateListner(matchMode);

            _displayState = DisplayState.DeckSelect;
            GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(_deckSelectFooter.OnBackClicked);

            _deckSelectMatchMode = matchMode;
            _deckSelectContainer.Show();
            // Resetting the scroll position means each opening starts at the top of the deck list.
            _deckSelectContainer.ResetScrollPosition();
            _mainContainer.Hide();

            _mainFooter.Hide();
            _headerContainer.Show(_displayState);
            _deckSelectFooter.Show(matchMode);

            GameSingleton<TouchGuardManager>.Instance.Clear();
        }

        /// <summary>
        /// A deck with banned cards or an invalid guardian-slot card gets a list of card names
        /// instead of the confirm modal, so matching cannot be started from it.
        /// </summary>
        public void SelectDeck(UserDeck userDeck)
        {
            _selectedUserDeck = userDeck;

            if (_selectedUserDeck.BanCardInfoListCache.Count > 0 || _selectedUserDeck.HasInvalidDeckGuardianIdCard())
            {
                // 使用禁止カードのリスト
                List<CardInfo> banCardList = _selectedUserDeck.BanCardInfoListCache.ToList();
                // ガーディア枠のリスト
                banCardList.AddRange(_selectedUserDeck.GetInvalidDeckGuardianIdCardList());
                // Keeps the first card for each ID; a card that is both banned and an invalid
                // guardian-slot card is listed once, not twice.
                banCardList = banCardList.GroupBy(cardInfo => cardInfo.ID).Select(g => g.First()).ToList();
                // 禁止カード一覧作成
                List<string> banCardNameList = new List<string>();
                for (int i = 0; i < banCardList.Count; i++)
                {
                    banCardNameList.Add(banCardList[i].Name);
                }
                // モーダル表示
                _modalWindowManager.Get<DeckBanCardListModalWindow>().Show(banCardNameList);
            }
            else
            {
                // Free is the fallback, so None or any unhandled mode shows the free-match
                // confirm.
                var modalType = ConfirmDeckModalWindow.ModalType.Free;
                switch (_deckSelectMatchMode)
                {
                    case MatchMode.FreeMatch:
                        modalType = ConfirmDeckModalWindow.ModalType.Free;
                        break;
                    case MatchMode.PrivateMatch:
                        modalType = ConfirmDeckModalWindow.ModalType.Private;
                        break;
                }
                _modalWindowManager.Get<ConfirmDeckModalWindow>().Show(modalType, userDeck);
            }
        }

        /// <summary>
        /// Builds the skill from the selected guardian's SkillId, together with a dictionary of all
        /// skill keywords keyed by Key, and shows it with the guardian and alliance. ToDictionary
        /// throws if two keywords share a key.
        /// </summary>
        private void _ShowGuardianDetail (DeckBaseContainer deckBaseContainer)
        {
            var userDeck = deckBaseContainer.GetDeck();
            var guardianModel = userDeck.SelectedGuardianModel;
            var allianceModel = userDeck.AllianceModel;
            var skillModel = _rootController.ServiceManager.SkillRepository.CreateById(guardianModel.SkillId);
            var keywordInfoList = _rootController.ServiceManager.SkillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e);
            var battleSkillObj = new BattleSkill(skillModel, keywordInfoList);
            _modalWindowManager.Get<GuardianDetailModalWindow>().Show(guardianModel, allianceModel, battleSkillObj);
        }

        public void CloseDeckConfirm()
        {
            _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();
        }

        /// <summary>
        /// Stamps the deck's LastBattleDateTime with the current JST time as a string, saves the
        /// deck through a transaction, and proceeds to matching only in the subscription that runs
        /// after a successful commit.
        /// </summary>
        public void StartMatching()
        {
            _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();

            var dateTimeNow = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime().ToString();
            _selectedUserDeck.LastBattleDateTime = dateTimeNow;

            var service = new SaveDeckService(_selectedUserDeck, _rootController.ServiceManager.DeckService, false);
            var tx = new StorableDaoTransaction();

            service.Execute(tx);

            // The commit runs inside the observable chain under the connecting overlay; Sakasho
            // exceptions are rethrown and game exceptions show a retry dialog.
            Observable.Return(Unit.Default)
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Subscribe(_ => {

                // Refreshes the deck order after the save, then resets the scroll because
                // reordering can leave the view offset.
                _deckSelectContainer.UpdateUserDeckDisplayOrder();
                // ScrollViewの表示位置ズレ防止のため
                _deckSelectContainer.ResetScrollPosition();

                // A pending data update takes priority: its dialog is shown and matching does not
                // start.
                if (GameSingleton<TransactionManagerProxy>.Instance.isRequiredUpdateData())
                {
                    GameSingleton<TransactionManagerProxy>.Instance.ShowDialogIfRequiredUpdateData();
                    return;
                }

                switch (_deckSelectMatchMode)
                {
                    case MatchMode.FreeMatch:
                        // マッチング画面呼び出し
                        _modalWindowManager.Get<CommonMatchingModalWindow>().ShowStandardMatching();
                        // Free matching shows the standard matching modal first, then starts with
                        // parameters built for BattleType.FreeBattle.
                        var freeMatchParam = _rootController.CreateMatchingParam(BattleType.FreeBattle);
                        _rootController.FreeMatchingController.StartMatching(_selectedUserDeck, BattleType.FreeBattle, freeMatchParam);
                        break;
                    case MatchMode.PrivateMatch:
                        _modalWindowManager.Get<ConfirmDeckModalWindow>().Hide();
                        // Private matching does not start here; the room window opens, and its
                        // create or join events continue the flow.
                        _roomCreateModalWindow.Show();
                        break;
                }

            });
        }

        public void GoToMenu()
        {
            SceneSwitcher.SwitchScene(Scenes.MainMenu);
        }

        /// <summary>
        /// Chooses the Casual scene view to return to after deck editing. FreeMatch returns to the
        /// free deck select, PrivateMatch to the private deck select, and any other mode to
        /// CasualMain.
        /// </summary>
        public void GoToDeck(MatchMode matchMode)
        {
            CasualSceneParam.SceneType returnScene = CasualSceneParam.SceneType.CasualMain;
            if (matchMode == MatchMode.FreeMatch)
            {
                returnScene = CasualSceneParam.SceneType.FreeMatchDeckSelect;
            }
            else if (matchMode == MatchMode.PrivateMatch)
            {
                returnScene = CasualSceneParam.SceneType.PrivateMatchDeckSelect;
            }

            var returnSceneParam = new CasualSceneParam(returnScene);
            var param = new DeckSceneParam(
                DeckSceneParam.SceneType.DeckSelect,
                Scenes.Casual,
                returnSceneParam
            );

            SceneSwitcher.SwitchScene(Scenes.Deck, param);
        }

        public void CreatePrivateRoom ()
        {
            // Once the room is made, the room window closes; the matching window then shows the room
            // number.
            _rootController.PrivateMatchingController.CreateRoom(_selectedUserDeck, _userProfile, _userRank, roomCreatedCallback: () =>
            {
                _roomCreateModalWindow.Hide();
            });
        }

        /// <summary>
        /// Joins with the typed room name plus the same deck, profile and rank that room creation
        /// uses.
        /// </summary>
        public void JoinPrivateRoom (string roomName)
        {
            _rootController.PrivateMatchingController.JoinRoom(roomName, _selectedUserDeck, _userProfile, _userRank);
        }

        /// <summary>
        /// Moves the room window to its matched state.
        /// </summary>
        public void ShowMatchingSuccess ()
        {
            _roomCreateModalWindow.ChangeModalState(RoomCreateModalWindow.RoomCreateModalState.Matched);
        }

        /// <summary>
        /// Puts the room window into its error state while the error modal shows the message, and
        /// returns it to number input through the modal's callback.
        /// </summary>
        public void ShowJoinRoomError(string errorMessage)
        {
            _roomCreateModalWindow.ChangeModalState(RoomCreateModalWindow.RoomCreateModalState.JoinRoomError);
            _roomErrorModalWindow.Show(errorMessage, () =>
            {
                _roomCreateModalWindow.ChangeModalState(RoomCreateModalWindow.RoomCreateModalState.RoomNumberInputing);
            });
        }

        /// <summary>
        /// A network failure alert whose OK reloads the Casual scene.
        /// </summary>
        public void ShowFatalError()
        {
            _modalWindowManager.Get<CommonModalWindow>().Show(
                titleText:GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_TITLE"),
                bodyText:GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_MESSAGE"),
                modalType:CommonModalWindow.ModalType.Alert,
                bodyTextAreaSize:CommonModalWindow.BodyTextAreaSize.Small,
                onOK:() =>
                {
                    SceneSwitcher.SwitchScene(Scenes.Casual);
                }
            );
        }

        /// <summary>
        /// Hides the room window only when it is open, so a call with the window already closed
        /// does nothing.
        /// </summary>
        public void CancelMatching()
        {
            if (_roomCreateModalWindow.IsOpen)
            {
                _roomCreateModalWindow.Hide();
            }
        }
    }
}
