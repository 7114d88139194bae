/*
 * Abstracts a room-based realtime network client: connecting and reconnecting, creating, joining
 * and leaving rooms, room and player state, remote calls sent to an RNTarget, and listeners
 * registered by type.
 */
namespace Mana.Framework.RealtimeNetwork
{
    public interface INetwork
    {
        bool inRoom { get; }

        bool isMasterClient { get; }

        bool connected { get; }

        bool isMessageQueueRunning { get; set; }

        bool automaticallySyncScene { get; set; }

        bool autoCleanUpPlayerObjects { get; set; }

        RNRoom room { get; }

        RNPlayer player { get; }

        RNPlayer[] playerList { get; }
        
        string playerName { get; set; }

        void Initialize();

        void CheckReliable();

        bool LeaveRoom();

        void OnLeftRoom();

        bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers);

        /// <summary>
        /// This overload takes RNRoomOptions and an RNTypedLobby instead of separate visibility,
        /// open and player-count arguments.
        /// </summary>
        bool CreateRoom(string roomName, RNRoomOptions roomOptions, RNTypedLobby typedLobby);

        bool JoinRoom(string roomName);

        /// <summary>
        /// expectedMaxPlayers is a byte, so it ranges from 0 to 255, unlike the int maxPlayers of
        /// CreateRoom.
        /// </summary>
        bool JoinRandomRoom(
            System.Collections.IDictionary expectedCustomRoomProperties,
            byte expectedMaxPlayers, RNTypedLobby typedLobby, string sqlLobbyFilter);

        RNRoomInfo[] GetRoomList();

        bool Connect(string gameVersion = "");

        bool ReconnectAndRejoin();

        void Disconnect();

        void RPC(string methodName, RNTarget target, params object[] parameters);

        /// <summary>
        /// No instance is passed, so the listener is picked by the type argument alone.
        /// </summary>
        void SetListener<T>();

        T GetListener<T>();

        void SendAllRPCHistory();
    }
}
