/*
 * Reacts to network events in a versus battle through the message handler delegate, using a
 * four-state machine. Initialize and SetBattleModeVS must both run before any event arrives. In
 * PLAYING, once the battle has reached its main state, losing the server connection moves to
 * RECONNECTING, which retries after two seconds and gives up for the local user after thirty.
 * Losing the opponent moves to WAITING_DISCONNECTED_OPPONENT, which pauses the local turn timer
 * and, after forty seconds, shows a notice and gives up for the opponent three seconds later.
 * Rejoining the room or the opponent's return resends the RPC history, calls Close and goes back
 * to PLAYING; any other error path shows a fatal modal that leaves the battle scene.
 */
using Mana;
using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.Framework.RealtimeNetwork;
using Mana.Framework.UI;
using Mana.GameComponent;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.BattleNetwork;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Model.Battle;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class NetworkAlertController : GameBehaviour, IMessageHandlerDelegate
{
   /// <summary>
   /// CLOSED is set by Close and makes every handler ignore later events until a recovery path sets
   /// PLAYING again.
   /// </summary>
   private enum State
    {
        PLAYING,
        RECONNECTING,
        WAITING_DISCONNECTED_OPPONENT,
        CLOSED
    }
    /// <summary>
    /// 切断待ち時間.
    /// </summary>
    private const double DISCONNECTED_OPPONENT_TIME_OUT = 40 * 1000;

    /// <summary>
    /// 再接続待ち時間.
    /// </summary>
    private const double RECONNECTING_TIME_OUT = 30 * 1000;

    /// <summary>
    /// 切断表示時間.
    /// </summary>
    private const double DISPLAY_DISCONNECTED_TIME = 3 * 1000;

    /// <summary>
    /// 切断モーダルプレハブ.
    /// </summary>
    [SerializeField]
    private GameObject _modalPrefab;

    /// <summary>
    /// モーダル ベース.
    /// </summary>
    [SerializeField]
    private Transform _modalBaseTransform;

    #region field

    /// <summary>
    /// 対戦情報.
    /// </summary>
    private BattleInfo _battleInfo;

    /// <summary>
    /// 対戦画面Managr.
    /// </summary>
    private BattleUI _battleUI;

    /// <summary>
    /// 対戦BattleModeVS.
    /// </summary>
    private BattleModeVS _battleModeVS;

    /// <summary>
    /// メッセージハンドラ.
    /// </summary>
    private BattleMessageHandler _battleMessageHandler;

    /// <summary>
    /// タイマー.
    /// </summary>
    private IDisposable _timer;

    /// <summary>
    /// 表示中のモーダルウィンドウ.
    /// </summary>
    private CommonModalWindow _currentCommonModalWindow;

    /// <summary>
    /// This holds the pending single retry; it is null when none is pending and is cleared both in
    /// its own callback and in Close.
    /// </summary>
    private IDisposable _reconnectTimer;

    /// <summary>
    /// The JST time when the opponent's disconnect was detected, used later to work out how long
    /// the local turn timer was paused.
    /// </summary>
    private DateTime _stopTime;

    /// <summary>
    /// Initialize sets this to PLAYING.
    /// </summary>
    private State _state;
    #endregion

    public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
    {
        _battleInfo = battleInfo;
        _battleUI = battleUI;
        _state = State.PLAYING;
    }

    /// <summary>
    /// Every handler below dereferences these two objects, so they must be set before the network
    /// starts reporting events.
    /// </summary>
    public void SetBattleModeVS(BattleModeVS battleModeVS, BattleMessageHandler battleMessageHandler)
    {
        _battleModeVS = battleModeVS;
        _battleMessageHandler = battleMessageHandler;
    }

    /// <summary>
    /// Close resets the controller: it cancels both timers, resumes the touch guard, hides the
    /// current modal and leaves the state CLOSED, so callers that recover have to set PLAYING after
    /// calling it.
    /// </summary>
    public void Close()
    {
        _state = State.CLOSED;
        if (_reconnectTimer != null)
        {
            _reconnectTimer.Dispose();
            _reconnectTimer = null;
        }
        if (_timer != null)
        {
            _timer.Dispose();
            _timer = null;
        }
        GameSingleton<TouchGuardManager>.Instance.Resume();
        if (_currentCommonModalWindow != null)
        {
            _currentCommonModalWindow.Hide();
        }
    }
    /// <summary>
    /// All branches are empty, so a connect event does not change any state.
    /// </summary>
    public void OnConnected()
    {
        switch (_state)
        {
            case State.RECONNECTING:
                break;
            case State.CLOSED:
                break;
            default:
                break;
        }
    }
    public void OnPlayerConnected()
    {
        switch (_state)
        {
            case State.WAITING_DISCONNECTED_OPPONENT:
                var currentTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
                // The time spent waiting counts only on the local turn; for example, a disconnect
                // at 10:00:00 and a return at 10:00:12 give 12.0 seconds, and otherwise 0.
                double gaugeTime = (_battleInfo.IsSelfTurn()) ? (currentTime - _stopTime).TotalSeconds : 0.0;
                _battleModeVS.SyncTimerGauge(_battleInfo.SelfUser.UserId, (float)gaugeTime);
                if (_battleInfo.IsSelfTurn())
                {
                    _battleUI.GetTurnController().PlayTimer();
                }
                // All recorded RPCs are sent again after the sequence id was reset when waiting
                // began.
                _battleMessageHandler.SendAllRPCHistory();
                Close();
                // PLAYING is set after Close, because Close itself leaves the state CLOSED.
                _state = State.PLAYING;
                break;
            case State.CLOSED:
                break;
           default:
                // The opponent connecting while the state is PLAYING or RECONNECTING is treated as
                // fatal.
                _ShowFatalModal();
                break;
        }
    }
    public void OnLeftRoom()
    {
    }
    public void OnJoinedRoom()
    {
        switch (_state)
        {
            case State.RECONNECTING:
                // Rejoining the room ends reconnection the same way the opponent's return ends
                // waiting: resend the history, Close, then PLAYING.
                _battleMessageHandler.SendAllRPCHistory();
                Close();
                _state = State.PLAYING;
                break;
            case State.CLOSED:
                break;
           default:
                break;
        }
    }
    public void OnWaitingSyncUserCollection()
    {
        
    }
    /// <summary>
    /// An error while waiting for the opponent falls to the default case and shows the fatal modal.
    /// </summary>
    public void OnError(ServerError errorType)
    {
        switch (_state)
        {
            case State.PLAYING:
                _OnErrorStatePlaying(errorType);
                break;
            case State.RECONNECTING:
                _OnErrorStateReconnecting(errorType);
                break;
            case State.CLOSED:
                break;
            default:
                _ShowFatalModal();
                break;
        }
    }

    private void _OnErrorStatePlaying(ServerError errorType)
    {
        // Before the battle reaches its main state nothing is recovered: any error shows the fatal
        // modal, and an opponent disconnect first records the result through BattleResultChecker.
        if(SceneSingleton<BattleSceneController>.Instance.HasReachedMainState)
        {
            switch (errorType)
            {
                case ServerError.OnDisconnectedFromServer:
                    _ChangeStateToReconnecting();
                    break;
                case ServerError.OnPlayerDisconnected:
                    _ChangeStateToWaitingDisconnectedOpponent();
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (errorType)
            {
                case ServerError.OnPlayerDisconnected:
                    var battleResultChecker = new BattleResultChecker();
                    battleResultChecker.Put(_battleInfo, true);
                    break;
                default:
                    break;
            }
            _ShowFatalModal();
        }

        // This runs after both branches; on the fatal path it comes after _ShowFatalModal, whose
        // Close resumed the touch guard, so the guard ends up paused again.
        _DisableConnectingAndTouchGuard();
    }
    private void _OnErrorStateReconnecting(ServerError errorType)
    {
        switch (errorType)
        {
            // A further disconnect only schedules another two-second retry; the thirty-second
            // deadline started on entering this state keeps running.
            case ServerError.OnDisconnectedFromServer:
                _Reconnect();
                break;
            case ServerError.OnJoinRoomFailed:
                _ShowFatalModal();
                break;
            default:
                break;

        }
    }


    private void _ChangeStateToReconnecting()
    {
        _state = State.RECONNECTING;
        // The message sequence id is reset before reconnecting, and the RPC history is resent
        // after rejoining.
        _battleMessageHandler.ResetSeqId();
        _Reconnect();
        // This is the overall deadline: after thirty seconds without a rejoin, Close runs and the
        // local user gives up.
        this._timer = UniRx.Observable.Timer(TimeSpan.FromMilliseconds(RECONNECTING_TIME_OUT)).Subscribe( _=>  
        {
            Close();
            SceneSingleton<BattleSceneController>.Instance.GiveUp(_battleInfo.SelfUser.UserId);
        });
        _ShowReconnectingModal();
    }

    private void _Reconnect()
    {
        // One ReConnect call is made after a 2000 ms delay; its return value is not used.
        _reconnectTimer = UniRx.Observable.Timer(TimeSpan.FromMilliseconds(2000)).Subscribe(_=> 
        {
            _reconnectTimer.Dispose();
            _reconnectTimer = null;
            if (_battleModeVS.ReConnect()) { }
        });
    }

    private void _ShowReconnectingModal()
    {

        // The modal's only button resumes the touch guard, hides the modal and opens the give-up
        // confirmation, while the deadline timer keeps running.
        _currentCommonModalWindow = this._battleUI.GetModalWindowManager().Get<CommonModalWindow>();
        this._currentCommonModalWindow.Show(string.Empty, 
            GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_DISCONNECTED_RECONNECTING", new object[0]), 
            CommonModalWindow.ModalType.Alert, 
            CommonModalWindow.BodyTextAreaSize.Small, 
            delegate 
            {
                GameSingleton<TouchGuardManager>.Instance.Resume();
                _currentCommonModalWindow.Hide();
                this._ShowConfirm();
            }, 
            null, 
            "BATTLE_SCENE_DISCONNECTED_RECONNECTING_BUTTON", 
            null, 
            false);
    }

    /// <summary>
    /// OK ends the battle as a loss for the local user; Cancel goes back to the reconnecting modal.
    /// </summary>
    private void _ShowConfirm()
    {
        _currentCommonModalWindow = this._battleUI.GetModalWindowManager().Get<CommonModalWindow>();
        this._currentCommonModalWindow.Show(string.Empty, 
            GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_DISCONNECTED_DROPPED_CONFIRMATION", new object[0]), 
            CommonModalWindow.ModalType.Alert, 
            CommonModalWindow.BodyTextAreaSize.Small, 
            delegate () 
            {
                Close();
                SceneSingleton<BattleSceneController>.Instance.GiveUp(_battleInfo.SelfUser.UserId);
            },
            delegate 
            {
                _currentCommonModalWindow.Hide();
                this._ShowReconnectingModal();
            },
            "COMMON_BUTTON_NAME_OK",
            "COMMON_BUTTON_NAME_CANCEL",
            false);
    }

    private void _ChangeStateToWaitingDisconnectedOpponent()
    {
        _state = State.WAITING_DISCONNECTED_OPPONENT;
        _battleMessageHandler.ResetSeqId();
        // This start time is read by OnPlayerConnected to resynchronize the timer gauge.
        _stopTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
        _currentCommonModalWindow = this._battleUI.GetModalWindowManager().Get<CommonModalWindow>();

        // Only the local turn timer is paused; OnPlayerConnected restarts it when it is the local
        // turn at that moment.
        if(_battleInfo.IsSelfTurn()){
            _battleUI.GetTurnController().PauseTimer();
        }
        _currentCommonModalWindow.Show(GameSingleton<LocalizationManager>.Instance.GetText(string.Empty, new object[0]),
            GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_DISCONNECTED_OPPONENT_WAITING", new object[0]),
            CommonModalWindow.ModalType.Alert,
            CommonModalWindow.BodyTextAreaSize.Small,
            null,
            null,
            null,
            null,
            false);
        // After forty seconds without the opponent returning, Close runs and the
        // opponent-disconnected notice is shown.
        this._timer = UniRx.Observable.Timer(TimeSpan.FromMilliseconds(DISCONNECTED_OPPONENT_TIME_OUT)).Subscribe(_ =>
        {
            Close();
            _ShowDISCONNECTED_OPPONENTModal();
        });
    }

    private void _ShowDISCONNECTED_OPPONENTModal()
    {
        CommonModalWindow commonModalWindow = this._battleUI.GetModalWindowManager().Get<CommonModalWindow>();
        commonModalWindow.Show(GameSingleton<LocalizationManager>.Instance.GetText(string.Empty, new object[0]),
            GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_DISCONNECTED_OPPONENT", new object[0]),
            CommonModalWindow.ModalType.Alert,
            CommonModalWindow.BodyTextAreaSize.Small,
            null,
            null,
            null,
            null,
            false);
        // The notice stays up for three seconds, then GiveUp is called with the opponent's id so
        // that the opponent loses.
        this._timer = UniRx.Observable.Timer(TimeSpan.FromMilliseconds(DISPLAY_DISCONNECTED_TIME)).Subscribe(_ =>
        {
            Close();
            SceneSingleton<BattleSceneController>.Instance.GiveUp(_battleInfo.OpponentUser.UserId);
        });
    }
    private void _ShowFatalModal()
    {
        // Close runs first, so the timers stop and the state becomes CLOSED, and later network
        // events are ignored.
        Close();
        CommonModalWindow commonModalWindow = this._battleUI.GetModalWindowManager().Get<CommonModalWindow>();
        commonModalWindow.Show(GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_TITLE", new object[0]),
            GameSingleton<LocalizationManager>.Instance.GetText("COMMON_NETWORK_ERROR_DIALOG_MESSAGE", new object[0]),
            CommonModalWindow.ModalType.Alert,
            CommonModalWindow.BodyTextAreaSize.Small,
            delegate
            {
                GameSingleton<TouchGuardManager>.Instance.Resume();
                BattleType type = this._battleInfo.Type;
                // Free and private battles return to the Casual scene; rank, event and arena
                // battles return to MainMenu; any other type does not switch scene.
                switch (type)
                {
                    case BattleType.FreeBattle:
                    case BattleType.PrivateBattle:
                        SceneSwitcher.SwitchScene(Scenes.Casual, null, string.Empty);
                        break;
                    case BattleType.RankBattle:
                    case BattleType.EventBattle:
                    case BattleType.ArenaBattle:
                        SceneSwitcher.SwitchScene(Scenes.MainMenu, null, string.Empty);
                        break;
                }
            },
            null,
            null,
            null,
            false);
    }
    /// <summary>
    /// This hides the connecting overlay, pauses the touch guard and clears the guard entry
    /// registered under the battle-start key.
    /// </summary>
    private void _DisableConnectingAndTouchGuard()
    {
        GameSingleton<ConnectingOverlayManager>.Instance.Hide(ConnectingOverlayManager.OverlayType.Connecting);
        GameSingleton<TouchGuardManager>.Instance.Pause();
        GameSingleton<TouchGuardManager>.Instance.Clear(Mana.Model.Config.BATTLE_INIT_TOUCH_GUARD_KEY);
    }

	/// <summary>
	/// The remaining delegate callbacks have no battle-time role here and do nothing.
	/// </summary>
	public void OnCreatedRoom()
	{
	}

	public void OnJoinedLobby()
	{
	}

	public void OnRandomJoinFailed()
	{
	}

	public void OnFixedJoinFailed(int errorCode)
	{
	}

	public void OnMatchingSucceeded(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
	{
	}

	/// <summary>
	/// No message parameters are supplied; this always returns null.
	/// </summary>
	public Dictionary<string, object> GetMessageParams()
	{
		return null;
	}
}
