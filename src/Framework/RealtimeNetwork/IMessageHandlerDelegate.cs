/*
 * Callbacks through which the realtime network layer reports connection, room, lobby, matching and
 * error events, plus GetMessageParams, which supplies a string-keyed parameter dictionary.
 */
using Mana.Model.Battle;
using System.Collections.Generic;

namespace Mana.Framework.RealtimeNetwork
{
    public interface IMessageHandlerDelegate
    {
        void OnConnected();

        void OnCreatedRoom();

        void OnRandomJoinFailed();

        /// <summary>
        /// Only the fixed-room join failure carries an error code; OnRandomJoinFailed reports none.
        /// </summary>
        void OnFixedJoinFailed(int errorCode);

        void OnMatchingSucceeded(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId);

        void OnPlayerConnected();

        void OnJoinedRoom();

        void OnWaitingSyncUserCollection();

        void OnLeftRoom();

        void OnJoinedLobby();

        void OnError(ServerError errorType);

        Dictionary<string, object> GetMessageParams();
    }
}
