/*
 * Receives matchmaking outcomes: a created room name, a success with both joined users and the
 * first attacker's id, a FailureReason, or a wait for user collection sync.
 */
using Mana.Model.Battle;

namespace Mana.GameComponent.BattleNetwork
{
    public interface IMatchingHandler
    {
        void OnRoomCreated(string roomName);

        void OnMatchingSuccess(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId);

        void OnMatchingFailure(FailureReason reason);

        void OnWaitingSyncUserCollection();
    }

    public enum FailureReason
    {
        TIMEOUT,
        FATAL_ERROR,
        JOIN_ROOM_FATAL,
        CREATE_ROOM_FATAL,
        ALREADY_MATCHED,
        ROOM_NOT_FOUND,
        APPLICATION_PAUSED,
        LEACHED_MAX_REPEAT_NUM
    }
}
