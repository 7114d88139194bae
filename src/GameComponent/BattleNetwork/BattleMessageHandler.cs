/*
 * Sends and receives the battle's RPC messages between the two players over the realtime network.
 * Each public send method packs its arguments and calls RPC on the INetwork given to Init. Numeric
 * ids are cast from uint to int, and target info and id arrays are serialized to strings with
 * Serializer. All sends target the other client, except the timer sync, which targets everyone.
 * Each [PunRPC] method with the matching underscore name unpacks those arguments and forwards them
 * to the scene's BattleSceneController or its BattleMode. The turn, draw, card use, attack, hero
 * power, give-up and phase-advance receivers first pass through _IncSeqId, which drops a message
 * unless the receive counter reaches a new high. The timer, chat, mulligan and hand/field state
 * receivers skip that filter.
 */
using Mana.Framework.RealtimeNetwork;
using Mana.Framework.RealtimeNetwork.Photon;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Library;

namespace Mana.GameComponent.BattleNetwork
{
    /// <summary>
    /// バトル通信のメッセージ処理クラス。
    /// インスタンスはScene中継続されるが、
    /// Network.RemoveRPCsInGameObjectでRPCが削除されてしまうため、
    /// Initパターンにしておく。
    /// </summary>
    public class BattleMessageHandler : PhotonMessageHandlerBase
    {
        /// <summary>
        /// Assigned only by Init; all the send methods and the room queries go through it, so none
        /// of them may run before Init.
        /// </summary>
        private INetwork _realtimeNet;
        /// <summary>
        /// Count of sequenced messages received since the last ResetSeqId; it rises even for
        /// messages that end up being dropped.
        /// </summary>
        private uint _seqId;
        /// <summary>
        /// Highest value _seqId has ever reached; ResetSeqId leaves it untouched, so it keeps its
        /// value across resets.
        /// </summary>
        private uint _maxSeqId;
        
        public BattleModeBase BattleMode
        {
            // Looked up from the scene singleton on every access rather than cached.
            get { return SceneSingleton<BattleSceneController>.Instance.BattleMode; }
        }

        /// <summary>
        /// 順序が逆のシーケンスIDをきれいにすてるためのフィルタ用IDを加算し判定する。
        /// </summary>
        private bool _IncSeqId()
        {
            // Example: with _seqId 5 and _maxSeqId 5, the next receive makes _seqId 6, which beats
            // the max, so the max becomes 6 and the message is accepted.
            _seqId++;
            if (_seqId > _maxSeqId)
            {
                _maxSeqId = _seqId;
                return true;
            }
            else
            {
                // The counter stays incremented even though the message is rejected.
                return false;
            }
        }

        /// <summary>
        /// Only the counter is cleared, not the max. Example: after three accepted messages the max
        /// is 3; after a reset, the next three receives bring _seqId to 1, 2 and 3, none of which
        /// exceeds 3, so they are dropped; the fourth reaches 4 and is handled.
        /// </summary>
        public void ResetSeqId()
        {
            _seqId = 0;
        }

        public void Init(INetwork realtimeNet)
        {
            _realtimeNet = realtimeNet;
            // Lets queued incoming RPCs be dispatched again; PrepareBattleMessageHandler switches
            // the queue off once matching succeeds.
            _realtimeNet.isMessageQueueRunning = true;
        }

        /// <summary>
        /// PUN入室判定
        /// </summary>
        public bool InRoom()
        {
        	return _realtimeNet.inRoom;
        }
        
        public bool IsMasterClient()
        {
        	return _realtimeNet.isMasterClient;
        }

        public override void OnRNConnected()
        {
        }
        
        public override void OnRNJoinedLobby()
        {
            // _delegate comes from the base class; reaching the lobby is what gets reported as
            // connected.
            _delegate.OnConnected();
        }

        public void SendAllRPCHistory()
        {
            _realtimeNet.SendAllRPCHistory();
        }

        #region ターン開始
        public void TurnStart(uint callerUserId, uint targetUserId)
        {
            // RNTarget.Others excludes this client, so _TurnStart runs only on the opponent. The
            // uint ids go out as int, and the receiver casts them back; in C#'s default unchecked
            // context that restores the same value, even above int.MaxValue.
            _realtimeNet.RPC(
            	"_TurnStart",
                RNTarget.Others,
                (int)callerUserId,
                (int)targetUserId
            );
        }
        #endregion

        #region ターン終了
        public void TurnEnd(uint userId, bool isTimeUp)
        {
            _realtimeNet.RPC(
            	"_TurnEnd",
                RNTarget.Others,
                (int)userId,
                isTimeUp
            );
        }
        #endregion

        #region カードドロー

        /// <summary>
        /// カードドローを通知する。
        /// </summary>
        public void DrawCard(uint callerUserId, uint targetUserId, uint drawNum)
        {
            // The draw count is cast the same way as the ids and restored to uint by _DrawCard.
            _realtimeNet.RPC(
                "_DrawCard",
                RNTarget.Others,
                (int)callerUserId,
                (int)targetUserId,
                (int)drawNum
            );
        }
        #endregion

        #region ユーザーカードの使用
        public void UseCard(
            uint sequentialCardId,
            uint actionUserId, 
            uint cardId,
            BattleTargetInfo dropBattleTargetInfo,
            BattleTargetInfo choiceBattleTargetInfo = null)
        {
            // Both targets are always packed as a two-element array, even when
            // choiceBattleTargetInfo is null, because _UseCard reads index 0 and index 1.
            string battleTargetIdInfoXmlString = Mana.Library.Serializer.Serialize (new BattleTargetInfo[]{dropBattleTargetInfo,choiceBattleTargetInfo});
            
            _realtimeNet.RPC (
                "_UseCard",
                RNTarget.Others,
                (int)sequentialCardId,
                (int)actionUserId,
                (int)cardId,
            	battleTargetIdInfoXmlString
            );
        }
        #endregion

        #region ユーザーカードによる攻撃
        public void Attack(
            uint attackerUserId,
            uint attackerFieldIndex,
            BattleTargetInfo battleTargetInfo)
        {
            // A single target is serialized on its own, not wrapped in an array; _Attack
            // deserializes it as one BattleTargetInfo.
            string battleTargetInfoXmlString = Mana.Library.Serializer.Serialize (battleTargetInfo);
            
            _realtimeNet.RPC(
                "_Attack",
                RNTarget.Others,
                (int)attackerUserId,
                (int)attackerFieldIndex,
                battleTargetInfoXmlString
            );
        }
        #endregion

        #region ユーザーデフォルト能力の使用
        public void UseHeroPower(
            uint callerUserId,
            BattleTargetInfo battleTargetInfo)
        {
            string battleTargetInfoXmlString = Mana.Library.Serializer.Serialize (battleTargetInfo);
            // The hero-power RPC carries only the caller and target; the receiving side calls
            // UseGuardianPower.
            _realtimeNet.RPC (
                "_UseHeroPower",
                RNTarget.Others,
                (int)callerUserId,
            	battleTargetInfoXmlString
            );
        }
        #endregion

        #region ギブアップ
        public void GiveUp(uint callerUserId)
        {
            _realtimeNet.RPC(
                "_GiveUp",
                RNTarget.Others,
                (int)callerUserId
            );
        }
        #endregion

        #region フェイズ移行
        public void EnableGotoNextPhase()
        {
            // Carries no arguments; on the receiver it consumes a sequence id like the other
            // turn-flow messages.
            _realtimeNet.RPC( "_EnableGotoNextPhase",
                             RNTarget.Others );
        }
        #endregion

        #region ターンタイマー情報の同期
        /// <summary>
        /// ターンタイマー情報の同期
        /// </summary>
        public void SyncTimerGauge(uint callerUserId, float time)
        {
            // Unlike the other sends, RNTarget.All includes this client, so _SyncTimerGauge also
            // runs locally, with no sequence filter.
            _realtimeNet.RPC(
                "_SyncTimerGauge",
                RNTarget.All,
                (int)callerUserId,
                time
            );
        }
        #endregion

        #region チャット表示
        public void ShowChat(
            uint callerUserId,
            uint guardianId,
            int chatId)
        {
            _realtimeNet.RPC(
                "_ShowChat",
                RNTarget.Others,
                (int)callerUserId,
                (int)guardianId,
                chatId
            );
        }
        #endregion

        #region マリガン情報の同期
        public void DoMulligan(uint callerUserId, uint[] selectedCardIdList)
        {
            // The id array is serialized as uint[] directly, so no int cast is needed; _DoMulligan
            // deserializes the same type.
            string serializedString = Serializer.Serialize(selectedCardIdList);
            _realtimeNet.RPC(
                "_DoMulligan",
                RNTarget.Others,
                (int)callerUserId,
            	serializedString
            );
        }
        #endregion

        #region ハンドカード状態同期用メッセージ
        public void OnHandCardDropped (uint cardUsedUserId, uint sequentialCardId)
        {
            // Hand-card state messages pass the acting user and sequential card id so the
            // opponent's screen can follow the card; none of their receivers consume a sequence
            // id.
            _realtimeNet.RPC(
                "_OnHandCardDropped",
                RNTarget.Others,
                (int)cardUsedUserId,
                (int)sequentialCardId
            );
        }
        public void OnHandCardMoveStarted (uint cardUsedUserId, uint sequentialCardId)
        {
            _realtimeNet.RPC (
                "_OnHandCardMoveStarted",
                RNTarget.Others,
                (int)cardUsedUserId,
                (int)sequentialCardId
            );
        }
        public void OnHandCardMoveEnded (uint cardUsedUserId, uint sequentialCardId)
        {
            _realtimeNet.RPC (
                "_OnHandCardMoveEnded",
                RNTarget.Others,
                (int)cardUsedUserId,
                (int)sequentialCardId
            );
        }
        public void OnHandCardReturned (uint cardUsedUserId, uint sequentialCardId, bool isMove)
        {
            // isMove is forwarded unchanged to OnHandCardReturned on the receiving side.
            _realtimeNet.RPC (
                "_OnHandCardReturned",
                RNTarget.Others,
                (int)cardUsedUserId,
                (int)sequentialCardId,
                isMove
            );
        }
        public void OnHandCardSelected (uint cardUsedUserId, uint sequentialCardId)
        {
            _realtimeNet.RPC (
                "_OnHandCardSelected",
                RNTarget.Others,
                (int)cardUsedUserId,
                (int)sequentialCardId
            );
        }
        #endregion

        #region フィールド状態同期用メッセージ
        public void OnGuardianPowerPointerDown()
        {
            // The guardian-power pointer messages carry no arguments; their receivers call the
            // controller with false.
            _realtimeNet.RPC (
                "_OnGuardianPowerPointerDown",
                RNTarget.Others
                );
        }
        public void OnGuardianPowerPointerUp()
        {
            _realtimeNet.RPC (
                "_OnGuardianPowerPointerUp",
                RNTarget.Others
                );
        }
        public void OnFieldCardPointerDown(uint userId, uint targetCardId, uint sequentialCardId)
        {
            // Arguments arrive by position, so the receiver's third parameter gets
            // sequentialCardId.
            _realtimeNet.RPC (
                "_OnFieldCardPointerDown",
                RNTarget.Others,
                (int)userId,
                (int)targetCardId,
                (int)sequentialCardId
                );
        }
        public void OnFieldCardPointerUp(uint userId, uint targetCardId, uint sequentialCardId)
        {
            _realtimeNet.RPC (
                "_OnFieldCardPointerUp",
                RNTarget.Others,
                (int)userId,
                (int)targetCardId,
                (int)sequentialCardId
                );
        }
        public void OnFieldCardDeselected()
        {
            _realtimeNet.RPC (
                "_OnFieldCardDeselected",
                RNTarget.Others
                );
        }
        #endregion

        #region ターン開始
        [PunRPC]
        void _TurnStart(int callerUserId, int targetUserId)
        {
            // Rejected by the sequence filter: the turn start is ignored entirely.
            if (!_IncSeqId())
            {
                return;
            }

            SceneSingleton<BattleSceneController>.Instance.TurnStart(
                (uint)callerUserId,
                (uint)targetUserId
            );
        }
        #endregion

        #region ターン終了
        [PunRPC]
        void _TurnEnd(
            int callerUserId,
            bool isTimeUp)
        {
            if (!_IncSeqId())
            {
                return;
            }

            SceneSingleton<BattleSceneController>.Instance.TurnEnd(
                (uint)callerUserId,
                isTimeUp
            );
        }
        #endregion

        #region カードドロー
        [PunRPC]
        void _DrawCard(
        	int callerUserId,
            int targetUserId,
            int drawNum)
        {
            if (!_IncSeqId())
            {
                return;
            }

            // Ids and count are restored from int with uint casts before reaching the controller.
            SceneSingleton<BattleSceneController>.Instance.DrawCard(
                (uint)callerUserId,
                (uint)targetUserId,
                (uint)drawNum,
                true,
                true
            );
        }
        #endregion

        #region ユーザーカードの使用
        [PunRPC]
        void _UseCard(
            int _sequentialCardId,
            int _actionUserId,
            int _cardId,
        	string battleTargetInfoXmlString)
        {
            // The sequence id is consumed before the payload is checked, so a malformed payload
            // still advances the counter.
            if (!_IncSeqId())
            {
                return;
            }
            
            uint sequentialCardId = (uint)_sequentialCardId;
            uint actionUserId = (uint)_actionUserId;
            uint cardId = (uint)_cardId;

            var _battleTargetIdInfoList = Serializer.Deserialize<BattleTargetInfo[]>(battleTargetInfoXmlString);
            // A missing or too-short array is dropped quietly; UseCard always sends two entries.
            if (_battleTargetIdInfoList == null || _battleTargetIdInfoList.Length < 2)
            {
                return;
            }
            BattleTargetInfo battleTargetIdInfo = _battleTargetIdInfoList[0];
            BattleTargetInfo choiceBattleTargetInfo = _battleTargetIdInfoList[1];
            
            // The card is applied only if the controller accepts it; a rejected card is ignored
            // with no reply to the sender.
            bool validateResult =
                SceneSingleton<BattleSceneController>.Instance.ValidateUseCard(
                    sequentialCardId,
                    actionUserId,
                    cardId,
                    battleTargetIdInfo
                );
            if (validateResult)
            {
                SceneSingleton<BattleSceneController>.Instance.UseCard(
                    sequentialCardId,
                    actionUserId,
                    cardId,
                    battleTargetIdInfo,
                    choiceBattleTargetInfo
                );
            }
        }
        #endregion

        #region ユーザーカードによる攻撃
        [PunRPC]
        void _Attack(
            int _attackerUserId,
            int _attackerFieldIndex,
            string battleTargetInfoXmlString
        )
        {
            if (!_IncSeqId())
            {
                return;
            }

            uint attackerUserId = (uint)_attackerUserId;
            uint attackerFieldIndex = (uint)_attackerFieldIndex;

            // The result goes to the controller without a null check.
            BattleTargetInfo battleTargetInfo = Serializer.Deserialize<BattleTargetInfo>(battleTargetInfoXmlString);
            
            SceneSingleton<BattleSceneController>.Instance.Attack(
                attackerUserId,
                attackerFieldIndex,
                battleTargetInfo
            );
        }
        #endregion

        #region ユーザーデフォルト能力の使用
        [PunRPC]
        void _UseHeroPower(
            int callerUserId,
            string battleTargetInfoXmlString
        )
        {
            if (!_IncSeqId())
            {
                return;
            }

            BattleTargetInfo battleTargetInfo = Serializer.Deserialize<BattleTargetInfo>(battleTargetInfoXmlString);

            SceneSingleton<BattleSceneController>.Instance.UseGuardianPower(
                (uint)callerUserId,
                battleTargetInfo
            );
        }
        #endregion

        #region ターンタイマー情報の同期
        [PunRPC]
        void _SyncTimerGauge(int callerUserId, float time)
        {
            // No _IncSeqId call here, so timer updates neither consume nor depend on sequence ids.
            SceneSingleton<BattleSceneController>.Instance.SyncTimerGauge(
                (uint)callerUserId,
                time
            );
        }
        #endregion

        #region チャット表示
        [PunRPC]
        void _ShowChat(
            int callerUserId,
            int guardianId,
            int chatId)
        {
            // Chat is display-only and is also outside the sequence filter.
            SceneSingleton<BattleSceneController>.Instance.ShowChat(
                (uint)callerUserId,
                (uint)guardianId,
                chatId
            );
        }
        #endregion

        #region マリガン情報の同期
        [PunRPC]
        void _DoMulligan(int callerUserId, string serializedString)
        {
            // Mulligan selections bypass the sequence filter and arrive as the uint[] that
            // DoMulligan serialized.
            uint[] selectedCardIdList = Serializer.Deserialize<uint[]>(serializedString);

            SceneSingleton<BattleSceneController>.Instance.DoMulligan(
                (uint)callerUserId,
                selectedCardIdList
            );
        }
        #endregion

        #region ギブアップ
        [PunRPC]
        void _GiveUp(
            int callerUserId
        )
        {
            // Give-up goes through the same filter as the turn messages.
            if (!_IncSeqId())
            {
                return;
            }
            
            SceneSingleton<BattleSceneController>.Instance.GiveUp(
                (uint)callerUserId
            );
        }
        #endregion

        #region ハンドカード状態同期用メッセージ
        [PunRPC]
        void _OnHandCardDropped(
            int cardUsedUserId,
            int sequentialCardId
            )
        {
            // The receivers in this group only cast ids back to uint and forward them.
            SceneSingleton<BattleSceneController>.Instance.OnHandCardDropped(
                   (uint)cardUsedUserId,
                   (uint)sequentialCardId
                    );
        }
        [PunRPC]
        void _OnHandCardMoveStarted(
            int cardUsedUserId,
            int sequentialCardId
            )
        {
            SceneSingleton<BattleSceneController>.Instance.OnHandCardMoveStarted(
                   (uint)cardUsedUserId,
                   (uint)sequentialCardId
                    );
        }
        [PunRPC]
        void _OnHandCardMoveEnded(
            int cardUsedUserId,
            int sequentialCardId
            )
        {
            SceneSingleton<BattleSceneController>.Instance.OnHandCardMoveEnded(
                   (uint)cardUsedUserId,
                   (uint)sequentialCardId
                    );
        }
        [PunRPC]
        void _OnHandCardReturned(
            int cardUsedUserId,
            int sequentialCardId,
            bool isMove
            )
        {
            SceneSingleton<BattleSceneController>.Instance.OnHandCardReturned(
                   (uint)cardUsedUserId,
                   (uint)sequentialCardId,
                   isMove
                    );
        }
        [PunRPC]
        void _OnHandCardSelected(
            int cardUsedUserId,
            int sequentialCardId
            )
        {
            SceneSingleton<BattleSceneController>.Instance.OnHandCardSelected(
                   (uint)cardUsedUserId,
                   (uint)sequentialCardId
                    );
        }
        #endregion

        #region フィールド状態同期用メッセージ
        [PunRPC]
        void _OnGuardianPowerPointerDown()
        {
            SceneSingleton<BattleSceneController>.Instance.OnGuardianPowerPointerDown(false);
        }
        [PunRPC]
        void _OnGuardianPowerPointerUp()
        {
            SceneSingleton<BattleSceneController>.Instance.OnGuardianPowerPointerUp(false);
        }
        [PunRPC]
        void _OnFieldCardPointerDown(
            int userId,
            int targetUserId,
            int fieldIndex)
        {
            SceneSingleton<BattleSceneController>.Instance.OnFieldCardPointerDown(
                (uint)userId,
                (uint)targetUserId,
                (uint)fieldIndex
                );
        }
        [PunRPC]
        void _OnFieldCardPointerUp(
            int userId,
            int targetUserId,
            int sequentialCardId)
        {
            SceneSingleton<BattleSceneController>.Instance.OnFieldCardPointerUp(
                (uint)userId,
                (uint)targetUserId,
                (uint)sequentialCardId
                );
        }
        [PunRPC]
        void _OnFieldCardDeselected()
        {
            SceneSingleton<BattleSceneController>.Instance.OnFieldCardDeselected(false);
        }
        #endregion

        #region フェイズ移行

        [PunRPC]
        void _EnableGotoNextPhase()
        {
            if (!_IncSeqId())
            {
                return;
            }

            // Goes through the BattleMode property, so the current mode is fetched at the moment
            // the message is handled.
            BattleMode.InvokeEnableGotoNextPhase();
        }
        #endregion
    }
}
