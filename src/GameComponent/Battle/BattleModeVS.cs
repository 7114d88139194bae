/*
 * Runs a battle against a remote player. Each battle action is passed to a BattleMessageHandler
 * that the network layer creates as its listener, and every action method returns null rather than
 * a result queue. Initialize must run first: it builds the network, wires the handler back to this
 * object as its delegate, registers both with the alert controller and then connects. Connection
 * and error callbacks from the handler arrive through the IMessageHandlerDelegate methods, which
 * either forward to the NetworkAlertController or do nothing. A small queue counts how many times
 * moving to the next phase has been enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Framework.RealtimeNetwork;
using Mana.GameComponent.BattleNetwork;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;


namespace Mana.GameComponent.Battle
{
  public class BattleModeVS :
    BattleModeBase, IMessageHandlerDelegate
  {
    INetwork _realtimeNet;
    BattleMessageHandler _battleMessageHandler;
    NetworkAlertController _alertDelegate;
    string _multiplayServerAppId;
    /// <summary>
    /// Read from the room right after the first Connect in Initialize; OnConnected joins this room
    /// name on every connection, including those started through ReConnect.
    /// </summary>
    string _cachedRoomName;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public BattleModeVS(
      BattleInfo battleInfo,
      NetworkAlertController alertDelegate,
      string multiplayServerAppId): base(battleInfo)
    {
      _multiplayServerAppId = multiplayServerAppId;
      _alertDelegate = alertDelegate;
    }

    /// <summary>
    /// 初期化
    /// 非同期
    /// </summary>
    public override void Initialize()
    {
      // The listener is set and wired back to this object before Connect is called, so the
      // delegate callbacks below are in place by the time the connection starts.
      NetworkFactory.Config config = new NetworkFactory.Config();
      config.ApplicationId = _multiplayServerAppId;
      _realtimeNet = NetworkFactory.Create(config);
      _realtimeNet.SetListener<BattleMessageHandler>();

      this._battleMessageHandler = _realtimeNet.GetListener<BattleMessageHandler>();
      this._battleMessageHandler.SetDelegate(this);

      this._alertDelegate.SetBattleModeVS(this, _battleMessageHandler);

      _realtimeNet.Connect(string.Empty);
      _cachedRoomName = this._realtimeNet.room.name;
    }

    /// <summary>
    /// Connects again with the same empty argument as Initialize and returns Connect's result;
    /// rejoining the cached room happens later in OnConnected, not here.
    /// </summary>
    public bool ReConnect()
    {
      return this._realtimeNet.Connect(string.Empty);
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void Close()
    {
      this._alertDelegate.Close();
      this._realtimeNet.Disconnect();
    }

    public void OnConnected()
    {
      // Joins the room whose name was cached in Initialize, then tells the alert controller.
      this._realtimeNet.JoinRoom(this._cachedRoomName);

      _alertDelegate.OnConnected();
    }

    public void OnPlayerConnected()
    {
      _alertDelegate.OnPlayerConnected();
    }

    public void OnJoinedRoom()
    {
      _alertDelegate.OnJoinedRoom();
    }

    /// <summary>
    /// The empty callbacks here and below are required by IMessageHandlerDelegate and take no
    /// action in this mode.
    /// </summary>
    public void OnWaitingSyncUserCollection()
    {
    }

    public void OnLeftRoom()
    {
    }

    public void OnJoinedLobby()
    {

    }

    /// <summary>
    /// エラー通知
    /// </summary>
    public void OnError(ServerError errorType)
    {
      // 対戦終了後の切断は無視する
      if (BattleGameInfo.Instance.GetBattleInfo().IsGameOver)
      {
        // Closing closes the alert controller and disconnects the network, so an error after game
        // over shows no alert.
        Close();
        return;
      }

      _alertDelegate.OnError(errorType);
    }

    public void OnCreatedRoom()
    {
    }

    public void OnMatchingSucceeded(
      JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
    {
    }

    public void OnRandomJoinFailed()
    {
    }

    public void OnFixedJoinFailed(int errorCode)
    {
    }

    /// <summary>
    /// Returns null, so this delegate supplies no extra message parameters.
    /// </summary>
    public Dictionary<string, object> GetMessageParams()
    {
      return null;
    }

    public override IEnumerator WaitUntilOpponentReady(Action callback)
    {
      // This loop ends only once the message handler reports it is in a room. The callback is
      // invoked after that.
      while (!_battleMessageHandler.InRoom()) 
      {
        yield return null;
      }
      callback();
    }

    // 次のフェーズに進めるかを返します
    Queue<bool> _waitQueue = new Queue<bool>();
    //　前イチオンでの enqueue した回数分返す
    public override bool CanGotoNextPhase ()
    {
      // The queue works as a counter, and its bool values are never read. For example, two
      // InvokeEnableGotoNextPhase calls followed by one ResetCanGotoNextPhase leave Count at 1, so
      // this keeps returning true until a second reset.
      return (_waitQueue.Count > 0);
    }

    //　OnEnableGotoNext を invoke した場合は EnableGotoNextPhase の前に　InvokeEnableGotoNextPhase を呼ぶ
    public override void InvokeEnableGotoNextPhase ()
    {
      _waitQueue.Enqueue (true);
    }

    //　「次のフェーズに行く」というデータを消化
    public override void ResetCanGotoNextPhase ()
    {
      // A reset with nothing queued does nothing, so extra resets never reach Dequeue on an empty
      // queue, which would throw.
      if (_waitQueue.Count == 0) {
        return;
      }

      _waitQueue.Dequeue ();
    }

    public override void EnableGotoNextPhase ()
    {
      // Only the network message is sent here; the local queue is filled separately by
      // InvokeEnableGotoNextPhase, which the comment above says must be called first.
      _battleMessageHandler.EnableGotoNextPhase ();
    }

    public override Queue<LogicResultDataBase> TurnStart(
      uint callerUserId,
      uint targetUserId
    ) {
      // The request goes out through the handler, and the null return gives the caller no local
      // result queue from this mode.
      _battleMessageHandler.TurnStart(callerUserId, targetUserId);
      return null;
    }

    public override Queue<LogicResultDataBase> TurnEnd(
      uint actionUseId, bool isTimeUp
    ) {
      _battleMessageHandler.TurnEnd(actionUseId, isTimeUp);
      return null;
    }

    public override Queue<LogicResultDataBase> DrawCard(
      uint callerUserId,
      uint targetUserId,
      uint drawNum
    ) {
      // Outside the local player's turn the draw is skipped and nothing is sent. UseCard, Attack
      // and UseGuardianPower assert instead of skipping.
      if(!BattleGameInfo.Instance.IsSelfTurn()) return null;

      _battleMessageHandler.DrawCard(
        callerUserId,
        targetUserId,
        drawNum
      );
      return null;
    }

    public override Queue<LogicResultDataBase> UseCard(
      uint sequentialCardId,
      uint actionUserId,
      uint usedCardId,
      BattleTargetInfo dropBattleTargetInfo,
      BattleTargetInfo choiceBattleTargetInfo = null
    ) {
      // Calling this outside the local player's turn fails the assertion with INVALID_METHOD_CALL
      // instead of returning quietly.
      MANA_ASSERT.IsTrue(BattleGameInfo.Instance.IsSelfTurn(), Mana.Model.Config.ErrorCode.INVALID_METHOD_CALL);

      _battleMessageHandler.UseCard(
        sequentialCardId,
        actionUserId,
        usedCardId,
        dropBattleTargetInfo,
        choiceBattleTargetInfo
      );
      return null;
    }

    public override Queue<LogicResultDataBase> Attack(
      uint attackerUserId,
      uint attackerFieldIndex,
      BattleTargetInfo battleTargetInfo
    ) {
      MANA_ASSERT.IsTrue(BattleGameInfo.Instance.IsSelfTurn(), Mana.Model.Config.ErrorCode.INVALID_METHOD_CALL);

      _battleMessageHandler.Attack(
        attackerUserId,
        attackerFieldIndex,
        battleTargetInfo
      );

      return null;
    }

    public override Queue<LogicResultDataBase> UseGuardianPower(
      uint callerUserId,
      BattleTargetInfo battleTargetInfo
    ) {
      MANA_ASSERT.IsTrue(BattleGameInfo.Instance.IsSelfTurn(), Mana.Model.Config.ErrorCode.INVALID_METHOD_CALL);

      // Guardian power is sent as the handler's UseHeroPower message.
      _battleMessageHandler.UseHeroPower(callerUserId, battleTargetInfo);
      return null;
    }

    public override Queue<LogicResultDataBase> DoMulligan(
      uint callerUserId,
      uint[] selectedCardIdList)
    {
      // DoMulligan, GiveUp, ShowChat and SyncTimerGauge send without any turn check, so they go
      // out during either player's turn.
      _battleMessageHandler.DoMulligan(callerUserId, selectedCardIdList);
      return null;
    }

    public override Queue<LogicResultDataBase> GiveUp (uint callerUserId)
    {
      _battleMessageHandler.GiveUp(callerUserId);
      return null;
    }

    public override void ShowChat(
      uint callerUserId,
      uint guardianId,
      int chatId)
    {
      _battleMessageHandler.ShowChat(callerUserId, guardianId, chatId);
    }

    public override void SyncTimerGauge(uint callerUserId, float time)
    {
      _battleMessageHandler.SyncTimerGauge(callerUserId, time);
    }

    public override void OnHandCardDropped(uint cardUsedUserId, uint sequentialCardId)
    {
      // From here to the end, hand and field pointer events are forwarded only on the local
      // player's turn and dropped otherwise, so the local player's card handling is not sent
      // during the opponent's turn.
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnHandCardDropped(cardUsedUserId, sequentialCardId);
    }

    public override void OnHandCardMoveStarted(uint cardUsedUserId, uint sequentialCardId)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnHandCardMoveStarted(cardUsedUserId, sequentialCardId);
    }

    public override void OnHandCardMoveEnded(uint cardUsedUserId, uint sequentialCardId)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnHandCardMoveEnded(cardUsedUserId, sequentialCardId);
    }

    public override void OnHandCardReturned(uint cardUsedUserId, uint sequentialCardId, bool isMove)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnHandCardReturned(cardUsedUserId, sequentialCardId, isMove);
    }

    public override void OnHandCardSelected(uint cardUsedUserId, uint sequentialCardId)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnHandCardSelected(cardUsedUserId, sequentialCardId);
    }

    public override void OnGuardianPowerPointerDown()
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnGuardianPowerPointerDown();
    }

    public override void OnGuardianPowerPointerUp()
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnGuardianPowerPointerUp();
    }

    public override void OnFieldCardPointerDown(
      uint userId, uint cardUsedUserId, uint sequentialCardId)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnFieldCardPointerDown(userId, cardUsedUserId, sequentialCardId);
    }

    public override void OnFieldCardPointerUp(
      uint userId, uint cardUsedUserId, uint sequentialCardId)
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;

      _battleMessageHandler.OnFieldCardPointerUp(userId, cardUsedUserId, sequentialCardId);
    }

    public override void OnFieldCardDeselected()
    {
      if(!BattleGameInfo.Instance.IsSelfTurn()) return;
      
      _battleMessageHandler.OnFieldCardDeselected();
    }
  }
}
