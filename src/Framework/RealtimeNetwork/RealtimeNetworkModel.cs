/*
 * Enums shared by the realtime network layer: ServerError values reach OnError, RNTarget values
 * steer RPC, and RNLobbyType values describe lobbies.
 */
namespace Mana.Framework.RealtimeNetwork
{
    public enum ServerError
    {
        OnFailedToConnectToServer,  // 通信障害
        OnDisconnectedFromServer,   // 切断
        OnJoinRoomFailed,           // マッチング失敗
        OnCreateRoomFailed,         // ルーム作成失敗
        OnConnectionFail,           // マッチング途中での通信障害（Quit用）
        OnPlayerDisconnected,       // 相手が切断した
    }

    public enum RNTarget
    {
        All,
        Others,
        OthersBuffered,
        MasterClient,
        AllViaServer,
    }

    /// <summary>
    /// The explicit byte values skip 1, so no member equals 1.
    /// </summary>
    public enum RNLobbyType : byte
    {
        Default = 0,
        SqlLobby = 2,
        AsyncRandomLobby = 3,
    }
}
