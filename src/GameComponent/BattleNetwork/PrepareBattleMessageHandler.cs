/*
 * Runs the matchmaking handshake that exchanges player info once both players are in a room, then
 * picks who moves first. On joining, a client builds a JoinedUser from the delegate's message
 * parameters and broadcasts it to everyone. The master client collects these entries until it
 * holds two, hides the room and broadcasts the whole collection through the server. Each client
 * walks INIT, then WAITING_SEND_JOINED_USER, then WAITING_SYNC_USER_COLLECTION, then FINALIZE, and
 * the current state gates both RPC receivers so out-of-step messages are ignored. Leaving, failed
 * joins and a disconnecting player set the state back to INIT.
 */
using System.Linq;
using Mana.Framework.RealtimeNetwork;
using Mana.Framework.RealtimeNetwork.Photon;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Library;
using System;

namespace Mana.GameComponent.BattleNetwork
{
    public class PrepareBattleMessageHandler : PhotonMessageHandlerBase
    {
        #region 定数定義

        /// <summary>
        /// Keys into the dictionary returned by _delegate.GetMessageParams(); user id, deck, name
        /// and title must be present when a room is joined, while rank, rate, ranking, wins and
        /// losses fall back to defaults.
        /// </summary>
        public const string KEY_USER_ID       = "userId";
        public const string KEY_USER_DECK     = "userDeck";
        public const string KEY_BATTLE_TYPE   = "battleType";
        public const string KEY_USER_NAME     = "userName";
        public const string KEY_TITLE_NAME    = "titleName";
        public const string KEY_WIN_NUM       = "winNum";
        public const string KEY_LOSE_NUM      = "loseNum";
        public const string KEY_RANK_ID       = "rankId";
        public const string KEY_RATE          = "rate";
        public const string KEY_RANKING       = "ranking";

        #endregion

        #region 内部クラス定義

        /// <summary>
        /// Handshake steps, in the order they are passed; only INIT lets a join proceed, and each
        /// RPC receiver acts in exactly one state.
        /// </summary>
        private enum State
        {
            /// <summary>初期状態</summary>
            INIT = 0,

            // 自分が入室した
            JOINED_ROOM = 1,

            // JoinedUser送信中
            WAITING_SEND_JOINED_USER,

            // JoinedUserCollection同期中
            WAITING_SYNC_USER_COLLECTION,

            // 同期完了
            FINALIZE,
        }

        #endregion

        #region メンバ変数定義

        private State _state;
        private INetwork _realtimeNet;
        /// <summary>
        /// On the master it accumulates received users and is set to null once broadcast; on every
        /// client it is replaced by the deserialized copy when the sync arrives.
        /// </summary>
        private JoinedUserCollection _joinedUserCollection;

        #endregion

        #region 公開メソッド

        public PrepareBattleMessageHandler(INetwork realtimeNet)
        {
            // Init also serves to reset the handler for reuse, giving it a fresh empty collection.
            Init(realtimeNet);
        }

        public void Init(INetwork realtimeNet)
        {
            _state = State.INIT;
            _realtimeNet = realtimeNet;
            _joinedUserCollection = new JoinedUserCollection();
        }

        #endregion

        #region PunBehaviour override

        public override void OnRNConnected()
        {
        }

        public override void OnRNJoinedLobby()
        {
            _delegate.OnConnected();
        }

        public override void OnRNCreatedRoom()
        {
            _delegate.OnCreatedRoom();
        }

        public override void OnRNJoinedRoom()
        {
            // A join while a handshake is already under way is reported as a join failure, and the
            // state is left as it was.
            if (_state != State.INIT)
            {
                _delegate.OnError(ServerError.OnJoinRoomFailed);
                return;
            }
            // 自分自身の情報を作成して送信する
            uint userId = (uint)_delegate.GetMessageParams()[KEY_USER_ID];
            // These required values are unboxed with direct casts, which throw if the stored
            // object is not exactly that type; the rank instead goes through Convert.ToUInt32, so
            // any convertible numeric is accepted.
            UserDeck userDeck = (UserDeck)_delegate.GetMessageParams()[KEY_USER_DECK];
            string userName = (string)_delegate.GetMessageParams()[KEY_USER_NAME];
            string titleName = (string)_delegate.GetMessageParams()[KEY_TITLE_NAME];

            uint rankId = 0;
            if (_delegate.GetMessageParams().ContainsKey(KEY_RANK_ID))
            {
                rankId = Convert.ToUInt32(_delegate.GetMessageParams()[KEY_RANK_ID]);
            }

            uint guardianId = userDeck.GuardianId;
            uint[] cardIds = userDeck.CardIdList.ToArray();
            // Random.value lies between 0 and 1 and is scaled by int.MaxValue; for example, 0.25
            // gives about 536870911.
            int randomSeed = (int)(UnityEngine.Random.value * int.MaxValue);
            
            // Missing optional values default to 0.
            Rate rate = new Rate(0);
            if (_delegate.GetMessageParams().ContainsKey(KEY_RATE))
            {
                rate = (Rate)_delegate.GetMessageParams()[KEY_RATE];
            }
            
            Ranking ranking = new Ranking(0);
            if (_delegate.GetMessageParams().ContainsKey(KEY_RANKING))
            {
                ranking = (Ranking)_delegate.GetMessageParams()[KEY_RANKING];
            }

            int winNum = 0;
            if (_delegate.GetMessageParams().ContainsKey(KEY_WIN_NUM))
            {
                winNum = (int)_delegate.GetMessageParams()[KEY_WIN_NUM];
            }

            int loseNum = 0;
            if (_delegate.GetMessageParams().ContainsKey(KEY_LOSE_NUM))
            {
                loseNum = (int)_delegate.GetMessageParams()[KEY_LOSE_NUM];
            }

            JoinedUser joinedUser = new JoinedUser(
                userId,
                userName,
                titleName,
                rankId,
                cardIds,
                guardianId,
                winNum,
                loseNum,
                randomSeed,
                rate,
                ranking
            );

            // The state must be set before sending, because RNTarget.All includes this client and
            // _SendJoinedUser ignores anything outside WAITING_SEND_JOINED_USER.
            _state = State.WAITING_SEND_JOINED_USER;
            SendJoinedUser(joinedUser.UserId, joinedUser);

            base.OnRNJoinedRoom();
        }

        public override void OnRNLeftRoom()
        {
            _state = State.INIT;
            base.OnRNLeftRoom();
        }

        public override void OnRNJoinRoomFailed(object[] codeAndMsg)
        {
            _state = State.INIT;
            _delegate.OnFixedJoinFailed(_GetErrorCode(codeAndMsg));
        }

        public override void OnRNPlayerConnected()
        {
        }

        public override void OnRNPlayerDisconnected()
        {
            // A disconnecting player returns the handshake to INIT and is reported as an error,
            // whatever step it had reached.
            _state = State.INIT;
            _delegate.OnError(ServerError.OnPlayerDisconnected);
        }

        /// <summary>ランダムマッチング：参加失敗時処理</summary>
        /// <param name="codeAndMsg">エラー内容</param>
        public override void OnRNRandomJoinFailed(object[] codeAndMsg)
        {
            _state = State.INIT;
            _delegate.OnRandomJoinFailed();
        }

        #endregion

        /// <summary>自分が入室したとき、JoinedUserを送信する</summary>
        public void SendJoinedUser(uint userId, JoinedUser joinedUser)
        {
            // Sent to everyone including this client, so each client's own JoinedUser also goes
            // through _SendJoinedUser.
            string serializedString = Serializer.Serialize(joinedUser);

            _realtimeNet.RPC(
                "_SendJoinedUser",
                RNTarget.All,
                (int)userId,
                serializedString
            );
        }

        /// <summary>
        /// JoinedUser受け取り時処理
        /// </summary>
        [PunRPC]
        private void _SendJoinedUser(int userId, string serializedString)
        {
            // Drops entries that arrive before this client has joined or after it has moved on.
            if (_state != State.WAITING_SEND_JOINED_USER)
            {
                return;
            }
            JoinedUser joinedUser = Serializer.Deserialize<JoinedUser>(serializedString);

            // Set replaces an entry with the same id, so a repeated user is not counted twice.
            _joinedUserCollection.Set((uint)userId, joinedUser);
            if (_realtimeNet.isMasterClient)
            {
                // The master waits for two distinct users: its own entry plus the opponent's; the
                // first arrival leaves the count at 1 and the state unchanged.
                if (_joinedUserCollection.Count == 2)
                {
                    _state = State.WAITING_SYNC_USER_COLLECTION;
                    _delegate.OnWaitingSyncUserCollection();
                    // Hides the full room so matchmaking no longer offers it to other players.
                    _realtimeNet.room.visible = false;
                    SyncJoinedUserCollection(_joinedUserCollection);
                    // The master's final collection comes back through the AllViaServer broadcast,
                    // just like every other client's.
                    _joinedUserCollection = null;
                }
            }
            else
            {
                // A non-master moves on at its first received entry, which may be its own, and
                // waits for the master's collection instead of building one.
                _state = State.WAITING_SYNC_USER_COLLECTION;
                _delegate.OnWaitingSyncUserCollection();
            }
        }

        /// <summary>JoinedUserCollectionの同期</summary>
        public void SyncJoinedUserCollection(JoinedUserCollection joinedUserCollection)
        {
            string serializedString = Serializer.Serialize(joinedUserCollection);

            // AllViaServer routes the collection through the server to all clients, the master
            // included.
            _realtimeNet.RPC(
                "_SyncJoinedUserCollection",
                RNTarget.AllViaServer,
                serializedString
            );
        }

        /// <summary>JoinedUserCollection受け取り時処理</summary>
        [PunRPC]
        private void _SyncJoinedUserCollection(string serializedJoinedUserCollectionString)
        {
            // すでに受け取っていたらなにもしない
            if (_state != State.WAITING_SYNC_USER_COLLECTION)
            {
                return;
            }

            // FINALIZE is set first, so a repeated sync is ignored by the check above.
            _state = State.FINALIZE;
            _joinedUserCollection = Serializer.Deserialize<JoinedUserCollection>(serializedJoinedUserCollectionString);
            _OnReady();
        }

        /// <summary>対戦相手とJoinedUserの同期ができたとき</summary>
        private void _OnReady()
        {
            // userA is always this client, taken from its own message params, and userB is the
            // other key in the collection.
            uint userAId = (uint)_delegate.GetMessageParams()[KEY_USER_ID];

            JoinedUser userA = _joinedUserCollection[userAId];
            // First throws InvalidOperationException if the collection holds no id other than this
            // client's.
            uint userBId = _joinedUserCollection.Keys.First(userId => userId != userAId);
            JoinedUser userB = _joinedUserCollection[userBId];

            // The larger RandomSeed moves first. For example, seeds 900 and 400 select the owner
            // of 900, and both clients compare the same synced values.
            uint firstTurnUserId = (userA.RandomSeed >= userB.RandomSeed) ? userAId : userBId;

            // Pauses incoming message dispatch before handing off; BattleMessageHandler.Init turns
            // it back on.
            _realtimeNet.isMessageQueueRunning = false;
            _delegate.OnMatchingSucceeded(userA, userB, firstTurnUserId);
        }
    }
}
