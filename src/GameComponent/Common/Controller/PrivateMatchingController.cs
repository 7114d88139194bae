/*
 * Drives private matches for the casual screen. Initialize builds a realtime network from the
 * given server application id and wraps it in PrivateMatchingLogic, with this controller as the
 * IMatchingHandler. Room creation, joining, cancel and restart are forwarded to that logic, which
 * reports back through OnRoomCreated, OnMatchingSuccess, OnMatchingFailure and
 * OnWaitingSyncUserCollection. The deck, profile, rank and room name from the last CreateRoom or
 * JoinRoom are kept in fields, along with which of the two was asked for, so RestartMatching can
 * repeat the same request after a network error. Success builds battle parameters and switches to
 * the battle scene; failures show a join error, a retry-or-cancel dialog or a fatal error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PreferenceAccessor;

using Mana.Framework.GameComponent;
using Mana.Framework.RealtimeNetwork;
using Mana.GameComponent.BattleNetwork;
using Mana.GameComponent.Casual.Controller;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.Matching;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.MasterContext;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using Mana.Model.SceneParameter;
using Mana.Repository.MasterData;
using Mana.Service.Colosseum.Manager;
using Mana.Service.Colosseum;
using Mana.Service.Deck;

namespace Mana.GameComponent.Common.Controller
{	
	/// <summary>
	/// カジュアル対戦画面のコントローラ
	/// </summary>
	public class PrivateMatchingController : GameBehaviour, IMatchingHandler
	{
        #region カジュアル
	    // アクションタイプ
	    private enum CASUAL_ACTION_TYPE
	    {
	        /// <summary>
	        /// Value _actionType holds until CreateRoom or JoinRoom runs; RestartMatching reaches
	        /// its assert branch in that case.
	        /// </summary>
	        NONE,
	        // ルームを作成する
	        CREATE_ROOM,
	        // ルームに入室する
            JOIN_ROOM,
	    }
	    #endregion

        private INetwork                         _realtimeNet;
        private PrivateMatchingLogic             _matchingLogic;
        private CasualSceneController            _rootController;
        private ModalWindowManager               _modalWindowManager;

        /// <summary>
        /// Remembers which request was made last so RestartMatching can send it again.
        /// </summary>
        private CASUAL_ACTION_TYPE _actionType;

	    /// <summary>ルーム作成直後の処理</summary>
	    private Action _roomCreatedCallback;

        #region STATIC_CONST
        /// <summary>最後にプライベートマッチのルーム番号の保存先キー</summary>
        private const string PREFS_ROOM_NUMBER_KEY = "_PrivateMatchLastCreateRoomNumber";
        /// <summary>最後にプライベートマッチの保存先キー</summary>
        private const string PREFS_LAST_ROOM_CREATE_KEY = "_PrivateMatchLastRoomCreateDateNumber";
 	    #endregion
 	    #region データ群
	    /// <summary>自分のDeck情報</summary>
	    private UserDeck _userDeck;
	    /// <summary>自分のProfile情報</summary>
	    private UserProfile _userProfile;
	    /// <summary>自分のランク情報</summary>
	    private RankModel _userRank;
	    /// <summary>ルーム名</summary>
	    private string _roomName;
        #endregion
        #region 機能
        private TipsRepository _tipsRepository;
        private IPreferenceAccessor prefs = PreferenceAccessor.PreferenceAccessor.Instance;
        private Ranking _ranking;
        private ColosseumServiceManager _colosseumServiceManager;
        #endregion
        #region システム
        /// <summary>
        /// Handle for the back-key entry pushed while the restart dialog is open; the close handler
        /// replaces it with whatever RemoveIfContains returns.
        /// </summary>
        private uint _backKeySeq;
        #endregion

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="rootController">ルートコントローラ</param>
		/// <param name="modalWindowManager">モーダルウインドウマネージャ</param>
        /// <param name="multiplayServerAppId">通信で使用するサーバのApplication ID</param>
        public void Initialize(CasualSceneController rootController, ModalWindowManager modalWindowManager, string multiplayServerAppId)
		{
			_rootController       = rootController;

            NetworkFactory.Config configuration = new NetworkFactory.Config()
            {
                ApplicationId = multiplayServerAppId
            };

		    // Each Initialize builds a new network from the given application id, and the logic
		    // gets this controller as its handler for results.
		    _realtimeNet = NetworkFactory.Create(configuration);
            _matchingLogic = new PrivateMatchingLogic(_realtimeNet, this);
			_modalWindowManager   = modalWindowManager;

			// Registers a setup step for the private matching modal that subscribes its cancel
			// event to CancelMatching.
			_modalWindowManager.SetInitializer<PrivateMatchingModalWindow>((modalWindow) =>
			{
				modalWindow.onCanceled += CancelMatching;
			});
            _colosseumServiceManager = new ColosseumServiceManager();
            _colosseumServiceManager.Initialize();
            RankMatchService rankMatchSrv = _colosseumServiceManager.RankMatchService;
            // The rank lookup uses the current JST time, and with no current rank match the order
            // is 0. For example, a FinalRankOrder of 12 gives Ranking(12), and that one Ranking is
            // reused for every create, join and restart.
            var now = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            UserRankMatchModel uMod = rankMatchSrv.CurrentUserRankMatch(now);
            uint order = (uMod != null) ? uMod.FinalRankOrder : 0;
            _ranking = new Ranking((int)order);
		    _tipsRepository = new TipsRepository(MasterContextMap.Default);
            // Tips are loaded once here and handed to the private matching modal;
            // InitializeTipsList below can pass another list to the same modal.
            List<TipsModel> tipsList = _tipsRepository.CreateAvailableTipsList();
            this._modalWindowManager.Get<PrivateMatchingModalWindow>().InitializeTipsList(tipsList);
        }

        public void InitializeTipsList(List<TipsModel> tipsList)
	    {
            PrivateMatchingModalWindow modal = this._modalWindowManager.Get<PrivateMatchingModalWindow>();
	        modal.InitializeTipsList(tipsList);
	    }

        /// <summary>
        /// Forwards to the logic's ActivateListener and changes no state of its own.
        /// </summary>
        public void ActivateListner()
        {
            this._matchingLogic.ActivateListener();
        }

		/// <summary>
		/// ルームを作成する
		/// </summary>
		/// <param name="userDeck">自分のDeck情報</param>
		/// <param name="userProfile">自分のProfile情報</param>
		/// <param name="userRank">自分のランク情報</param>
		/// <param name="roomCreatedCallback">ルーム作成直後の処理</param>
		public void CreateRoom(UserDeck userDeck, UserProfile userProfile, RankModel userRank, Action roomCreatedCallback)
		{
            // All inputs are stored before the request, so RestartMatching can send exactly the
            // same CreateRoom after a failure.
            this._actionType = CASUAL_ACTION_TYPE.CREATE_ROOM;
            this._userDeck = userDeck;
            this._userProfile = userProfile;
            this._userRank = userRank;
            // OnRoomCreated runs this callback before the room name is shown.
            this._roomCreatedCallback = roomCreatedCallback;
            this._matchingLogic.CreateRoom(this._userDeck, this._userProfile, this._userRank, this._ranking);
		}

		/// <summary>
		/// ルームに入室する
		/// </summary>
		/// <param name="roomName">ルーム名</param>
		/// <param name="userDeck">自分のDeck情報</param>
		/// <param name="userProfile">自分のProfile情報</param>
		/// <param name="userRank">自分のランク情報</param>
        public void JoinRoom(string roomName, UserDeck userDeck, UserProfile userProfile, RankModel userRank)
		{
            // Stores the room name alongside the player data for a later restart;
            // _roomCreatedCallback is left as it was.
            this._actionType = CASUAL_ACTION_TYPE.JOIN_ROOM;
            this._roomName = roomName;
            this._userDeck = userDeck;
            this._userProfile = userProfile;
            this._userRank = userRank;

            this._matchingLogic.JoinRoom(this._roomName, this._userDeck, this._userProfile, this._userRank, this._ranking);
		}

		/// <summary>
		/// マッチングをキャンセルする
		/// </summary>
		public void CancelMatching()
		{
			// The modal is hidden first, then the transition controller and the logic are told to
			// stop matching.
			_modalWindowManager.Get<PrivateMatchingModalWindow>().Hide();
			_rootController.TransitionController.CancelMatching();
			this._matchingLogic.CancelMatching();
		}

		/// <summary>
		/// マッチングを再開する
		/// </summary>
		public void RestartMatching()
		{
            // Repeats the last request with the stored fields; after JoinRoom("123456", ...), for
            // example, a restart joins "123456" again.
            switch (this._actionType)
            {
                case CASUAL_ACTION_TYPE.CREATE_ROOM:
                    this._matchingLogic.CreateRoom(this._userDeck, this._userProfile, this._userRank, this._ranking);
                    break;
                case CASUAL_ACTION_TYPE.JOIN_ROOM:
                    this._matchingLogic.JoinRoom(this._roomName, this._userDeck, this._userProfile, this._userRank, this._ranking);
                    break;
                default:
                    MANA_ASSERT.Fail(0, "unkown action type = " + this._actionType.ToString());
                    break;
            }
		}

        /// <summary>
        /// ルームが作成された
        /// </summary>
        /// <param name="roomName">ルーム名</param>
		public void OnRoomCreated(string roomName)
		{
            // The stored callback runs before the modal opens with the room name.
            CallbackUtil.Run(this._roomCreatedCallback);
            this._modalWindowManager.Get<PrivateMatchingModalWindow>().ShowPrivateMatching(roomName);
        }

        /// <summary>
        /// ユーザのマッチングに成功した
        /// </summary>
        /// <param name="selfJoinedUser">自分の参加者情報</param>
        /// <param name="opponentJoinedUser">相手の参加者情報</param>
        /// <param name="firstAttackerUserId">先攻のユーザＩＤ</param>
		public void OnMatchingSuccess(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
		{
			// Matching success is shown before the battle data is built and the scene switches.
			_rootController.TransitionController.ShowMatchingSuccess();

			GuardianService guardianService = _rootController.ServiceManager.GuardianService;

			// Guardians come from the service by id, and card id lists are copied into arrays for
			// the battle parameters.
			Guardian selfGuardian = guardianService.CreateById(selfJoinedUser.GuardianId);
			Guardian oppoGuardian = guardianService.CreateById(opponentJoinedUser.GuardianId);
			var selfCardIds = selfJoinedUser.CardIds.ToList();
			var oppoCardIds = opponentJoinedUser.CardIds.ToList();
			
			// Self fields always come first and opponent fields second, and both players start
			// with Config.INITIAL_LIFE.
			BattleSceneParam battleSceneParam = new BattleSceneParam(BattleType.PrivateBattle, selfJoinedUser.UserId, opponentJoinedUser.UserId,
				selfCardIds.ToArray(), oppoCardIds.ToArray(), selfGuardian, oppoGuardian, Config.INITIAL_LIFE, Config.INITIAL_LIFE,
				selfJoinedUser.UserName, opponentJoinedUser.UserName, selfJoinedUser.TitleName, opponentJoinedUser.TitleName,
				selfJoinedUser.RankId, opponentJoinedUser.RankId, selfJoinedUser.RandomSeed, opponentJoinedUser.RandomSeed,
				0, 0, 0, 0, firstAttackerUserId, new Rate(0), new Rate(0),
                selfJoinedUser.Ranking, opponentJoinedUser.Ranking);
			
			string battleTitle = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_PRIVATE_BATTLE_TITLE");
			battleSceneParam.SetBattleTitle(battleTitle, string.Empty);

	        // 背景設定
	        var backgrounds = _rootController.ServiceManager.BattleBackgroundRepository.CreateAvailableBackgroundList();
            // Both clients take the first attacker's seed: if the first attacker is self, self's
            // RandomSeed is used, otherwise the opponent's. Given the same background list, both
            // sides pick the same background.
            int seed = (firstAttackerUserId == selfJoinedUser.UserId) ? selfJoinedUser.RandomSeed : opponentJoinedUser.RandomSeed;
	        var background = ListUtil.RandomElementAt(backgrounds, new Random(seed));
	        battleSceneParam.SetBackground(background.BackgroundId, background.BgmName);
			
			SceneSwitcher.SwitchScene(Scenes.Battle, battleSceneParam);
		}

        /// <summary>
        /// マッチングに失敗した
        /// </summary>
        /// <param name="reason">失敗理由</param>
		public void OnMatchingFailure(global::Mana.GameComponent.BattleNetwork.FailureReason reason)
		{
            // ROOM_NOT_FOUND and JOIN_ROOM_FATAL show a join error with different localized text.
            // TIMEOUT, FATAL_ERROR and CREATE_ROOM_FATAL offer retry or cancel. ALREADY_MATCHED
            // and any unlisted reason show the fatal error screen.
            switch (reason)
            {
                // ルームが見つからない
                case FailureReason.ROOM_NOT_FOUND:
					string roomNotFoundMessage = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_ROOM_NOT_FOUND");
					_rootController.TransitionController.ShowJoinRoomError(roomNotFoundMessage);
					break;
                // ルーム接続失敗(致命的なエラー)
                case FailureReason.JOIN_ROOM_FATAL:
                    string joinRoomFailedMessage = GameSingleton<LocalizationManager>.Instance.GetText("CASUAL_SCENE_JOIN_ROOM_FAILED");
					_rootController.TransitionController.ShowJoinRoomError(joinRoomFailedMessage);
                    break;
                // タイムアウト
                case FailureReason.TIMEOUT:
                case FailureReason.FATAL_ERROR:
                    _ShowRestartModal();
                    break;
                // ルーム作成失敗(致命的なエラー)
                 case FailureReason.CREATE_ROOM_FATAL:
                    // ルーム番号保存情報を削除する
                    if (this.prefs.HasKey(PREFS_LAST_ROOM_CREATE_KEY))
                    {
                        // Both saved keys are removed before the retry dialog opens, but only when
                        // the create-date key exists.
                        this.prefs.Delete(PREFS_ROOM_NUMBER_KEY);
                        this.prefs.Delete(PREFS_LAST_ROOM_CREATE_KEY);
                    }
                    _ShowRestartModal();
                    break;
                // 二重マッチング(カジュアルまたはカラー闘技場)
                case FailureReason.ALREADY_MATCHED:
                    _rootController.TransitionController.ShowFatalError();
                    break;
                default:
                    _rootController.TransitionController.ShowFatalError();
                    break;
            }
		}

        /// <summary>
        /// お互いのユーザ情報のデータ送受信完了待機中
        /// </summary>
        public void OnWaitingSyncUserCollection()
        {
            // キャンセルボタンを非表示にする
            _modalWindowManager.Get<CommonMatchingModalWindow>().HideCancelButton();
        }

		/// <summary>
		/// リスタートモーダルの表示
		/// </summary>
        private void _ShowRestartModal()
		{
			// The shared common modal is reused here. Its first callback hides the dialog and
			// repeats the last request; the second hides it and cancels matching.
			var modal = _modalWindowManager.Get<CommonModalWindow>();
			modal.Show
			(
				GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_TITLE"),
				GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_MESSAGE"),
				CommonModalWindow.ModalType.Alert,
				CommonModalWindow.BodyTextAreaSize.Small,
				() =>
				{
					modal.Hide();
					RestartMatching();
				},
				() =>
				{
					modal.Hide();
					CancelMatching();
				},
				"COMMON_NETWORK_ERROR_DIALOG_BUTTON",
				null,
				false
			);

			// Declared as null first so each lambda can refer to itself and unsubscribe.
			Action onOpened = null;
			Action onClosed = null;
			onOpened = () =>
			{
				// Unsubscribing on first open keeps later uses of the shared modal from pushing
				// another back-key entry.
				modal.onOpened -= onOpened;
				// While the dialog is open, the back key acts like the cancel choice: it hides the
				// dialog and cancels matching.
				_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(() =>
				{
					modal.Hide();
					CancelMatching();
				});
			};
			onClosed = () =>
			{
				// On close, the handler unsubscribes itself, then removes the back-key entry
				// pushed on open.
				modal.onClosed -= onClosed;
				_backKeySeq = GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			};
			modal.onOpened += onOpened;
			modal.onClosed += onClosed;
		}
	}
}
