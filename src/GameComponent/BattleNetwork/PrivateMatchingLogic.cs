/*
 * Runs a private two-player match: one player creates a hidden room under a six-digit number, and
 * the other joins by that number. CreateRoom and JoinRoom fill the message parameters, set the
 * room name, record the pending action and connect. OnConnected then issues the create or join
 * call and advances the state. Errors and failed joins are reported to the matching handler and
 * reset the state to Init. From then on, the Init check in those callbacks keeps further failures,
 * including those after CancelMatching, silent. The last room number and its creation time persist
 * in preferences so a host can reuse a number.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.RealtimeNetwork;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.Profile;
using PreferenceAccessor;
using UnityEngine;

namespace Mana.GameComponent.BattleNetwork
{
    public class PrivateMatchingLogic : IMessageHandlerDelegate
    {
        private const double DEFAULT_MSEC_TIMEOUT = 600000; // 10分

        /// <summary>
        /// Error code that OnFixedJoinFailed maps to ROOM_NOT_FOUND. Any other code becomes
        /// JOIN_ROOM_FATAL.
        /// </summary>
        private const int ERR_ROOM_NOT_FOUND = 32758;
        /// <summary>
        /// Window in minutes during which _GenerateRoomName reuses the stored number.
        /// </summary>
        private const int ROOM_NUMBER_CHANGE_TIME_MIN = 30;
        /// <summary>
        /// Exclusive upper bound for new numbers, giving 0 to 999999.
        /// </summary>
        private const int MAX_ROOM_NUMBER = 1000000;

        /// <summary>
        /// Preference keys for the last room number and the UTC time, stored as text, at which it
        /// was last handed out.
        /// </summary>
        public const string PREFS_ROOM_NUMBER_KEY = "_PrivateMatchLastCreateRoomNumber";
        public const string PREFS_LAST_ROOM_CREATE_KEY = "_PrivateMatchLastRoomCreateDateNumber";

        private INetwork _network;
        private IMatchingHandler _matchingHandler;
        /// <summary>
        /// Remembers the pending action across the connect round-trip. Init also makes the failure
        /// callbacks return early.
        /// </summary>
        private _MatchingState _state = _MatchingState.Init;
        private Dictionary<string, object> _messageParams;
        private string _roomName;

        /// <summary>
        /// matchingState
        /// </summary>
        private enum _MatchingState
        {
            Init,
            ReadyToCreateRoom,
            ReadyToJoinRoom,
            CreatingRoom,
            JoiningRoom,
        }

        /// <summary>
        /// Preference Accessor
        /// </summary>
        private IPreferenceAccessor prefs = PreferenceAccessor.PreferenceAccessor.Instance;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="network">Network.</param>
        /// <param name="matchingHandler">Matching handler.</param>
        public PrivateMatchingLogic(INetwork network, IMatchingHandler matchingHandler)
        {
            _network = network;
            _matchingHandler = matchingHandler;
            _messageParams = new Dictionary<string, object>();
        }

        /// <summary>
        /// Registers PrepareBattleMessageHandler and makes this object its delegate. Unlike the
        /// random-matching base, the constructor does not do this, and CreateRoom and JoinRoom
        /// fetch that listener.
        /// </summary>
        public void ActivateListener()
        {
            _network.SetListener<PrepareBattleMessageHandler>();
            _network.GetListener<PrepareBattleMessageHandler>().SetDelegate(this);
        }

        /// <summary>
        /// Create room matching
        /// </summary>
        public void CreateRoom(
            UserDeck userDeck,
            UserProfile userProfile,
            RankModel userRank,
            Ranking ranking
        )
        {
            // The listener registered in ActivateListener is initialised with the network before
            // the connection starts.
            PrepareBattleMessageHandler preparepk = _network.GetListener<PrepareBattleMessageHandler>();
            preparepk.Init(_network);
            // These entries are what GetMessageParams returns. No battle type, win count or loss
            // count is set for private matches.
            _messageParams["userId"] = userProfile.UserProfileModel.SakashoUserId;
            _messageParams["userDeck"] = userDeck;
            _messageParams["userName"] = userProfile.UserProfileModel.UserName;
            _messageParams["titleName"] = userProfile.CurrentTitleModel.Name;
            _messageParams["rankId"] = userRank.ID;
            _messageParams["ranking"] = ranking;
            
            // The host's room name comes from the user id and may repeat a recent number. The
            // state is set before Connect so that OnConnected knows to create a room.
            _roomName = _GenerateRoomName(userProfile.UserProfileModel.SakashoUserId);
            _state = _MatchingState.ReadyToCreateRoom;
            _network.Connect(string.Empty);
        }

        /// <summary>
        /// Join room matching
        /// </summary>
        /// <param name="roomName">Room name.</param>
        public void JoinRoom(string roomName,
            UserDeck userDeck,
            UserProfile userProfile,
            RankModel userRank,
            Ranking ranking
        )
        {
            PrepareBattleMessageHandler preparepk = _network.GetListener<PrepareBattleMessageHandler>();
            preparepk.Init(_network);
            
            _messageParams["userId"] = userProfile.UserProfileModel.SakashoUserId;
            _messageParams["userDeck"] = userDeck;
            _messageParams["userName"] = userProfile.UserProfileModel.UserName;
            _messageParams["titleName"] = userProfile.CurrentTitleModel.Name;
            _messageParams["rankId"] = userRank.ID;
            _messageParams["ranking"] = ranking;
            
            // The supplied name is used as given, with no format check here.
            _roomName = roomName;
            _state = _MatchingState.ReadyToJoinRoom;
            _network.Connect(string.Empty);
        }

        // 部屋名はUserIDとrandomで生成、前回の作成から30分以内なら同じ部屋名を使う
        /// <summary>
        /// 部屋名を取得
        /// </summary>
        /// <returns>部屋名</returns>
        private string _GenerateRoomName(uint userId)
        {
            string roomNumber = string.Empty;
            bool isReuse = false;

            string strSetRoomNumber = prefs.GetString(PREFS_LAST_ROOM_CREATE_KEY,string.Empty);
            DateTime nowTime = DateTimeUtil.UtcDateTime(null);

            if (strSetRoomNumber != string.Empty)
            {
                DateTime setTime;
                // Reuse needs a parseable stored time less than 30 minutes old. Example: stored
                // 10:00 and now 10:20 gives 10:30 > 10:20, so the old number returns; at 10:31 a
                // new number is drawn.
                if (DateTime.TryParse(strSetRoomNumber, out setTime) && setTime.AddMinutes(ROOM_NUMBER_CHANGE_TIME_MIN) > nowTime)
                {
                    // 以前生成した部屋番号を返す
                    roomNumber = prefs.GetString(PREFS_ROOM_NUMBER_KEY,string.Empty);
                    isReuse = true;
                }
            }

            if (!isReuse)
            {
                // 部屋名を新規生成
                int seed = (int)userId + nowTime.Minute + nowTime.Second;

                // Seed example: user 100 at minute 34, second 56 gives 190. The same user at the
                // same minute and second of another hour gets the same seed and so the same
                // number.
                System.Random num = new System.Random(seed);
                // D6 pads to six digits, so 4217 becomes "004217".
                roomNumber = string.Format("{0,0:D6}", num.Next(MAX_ROOM_NUMBER));

                // 部屋番号を保存
                prefs.SetString(PREFS_ROOM_NUMBER_KEY, roomNumber);
            }

            // 部屋作成日を保存
            prefs.SetString(PREFS_LAST_ROOM_CREATE_KEY, nowTime.ToString());

            // The creation time above is rewritten even on reuse, so each call extends the reuse
            // window to 30 minutes from now.
            return roomNumber;
        }

        public void CancelMatching()
        {
            // The state goes to Init before Disconnect, so any later OnError or OnFixedJoinFailed
            // returns without reporting a failure.
            _state = _MatchingState.Init;
            _network.Disconnect();
        }

        #region IMessageHandlerDelegate implementation

        public void OnConnected()
        {
            // Only the two Ready states act. A connection in any other state, including Init, does
            // nothing.
            switch (_state)
            {
                case _MatchingState.ReadyToCreateRoom:
                    // The room is hidden, holds two players and is created with no lobby, so the
                    // other player reaches it by joining its exact name.
                    _network.CreateRoom(_roomName, new RNRoomOptions()
                    {
                        isVisible = false,
                        maxPlayers = 2
                    }, null);
                    _state = _MatchingState.CreatingRoom;
                    break;
                
                case _MatchingState.ReadyToJoinRoom:
                    _network.JoinRoom(_roomName);
                    _state = _MatchingState.JoiningRoom;
                    break;
            }
        }

        public void OnCreatedRoom()
        {
            // Passes the room number to the handler, whereas the random-matching base passes an
            // empty string.
            _matchingHandler.OnRoomCreated(_roomName);
        }

        public void OnMatchingSucceeded(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
        {
            // The state stays CreatingRoom or JoiningRoom, so a later error still reaches the
            // handler.
            _matchingHandler.OnMatchingSuccess(selfJoinedUser, opponentJoinedUser, firstAttackerUserId);
        }

        public void OnPlayerConnected()
        {

        }

        public void OnJoinedRoom()
        {
        }

        public void OnWaitingSyncUserCollection()
        {
            _matchingHandler.OnWaitingSyncUserCollection();
        }

        public void OnLeftRoom()
        {
            _network.OnLeftRoom();
        }

        public void OnJoinedLobby()
        {
        }

        public void OnError(ServerError errorType)
        {
            // Ignored while Init, for example after CancelMatching or an earlier failure.
            // Otherwise the state resets, the network disconnects, and room-creation failures are
            // reported apart from every other error.
            if (_state == _MatchingState.Init)
            {
                return;
            }

            _state = _MatchingState.Init;
            _network.Disconnect();

            FailureReason reason = FailureReason.FATAL_ERROR;
            if (errorType == ServerError.OnCreateRoomFailed)
            {
                reason = FailureReason.CREATE_ROOM_FATAL;
            }
            _matchingHandler.OnMatchingFailure(reason);
        }

        public void OnRandomJoinFailed()
        {
        }

        public void OnFixedJoinFailed(int errorCode)
        {
            if (_state == _MatchingState.Init)
            {
                return;
            }

            _state = _MatchingState.Init;
            _network.Disconnect();

            switch (errorCode)
            {
                case ERR_ROOM_NOT_FOUND:
                    _matchingHandler.OnMatchingFailure(FailureReason.ROOM_NOT_FOUND);
                    break;
                default:
                    _matchingHandler.OnMatchingFailure(FailureReason.JOIN_ROOM_FATAL);
                    break;
            }
        }

        public Dictionary<string, object> GetMessageParams()
        {
            return _messageParams;
        }

        #endregion
    }
}
