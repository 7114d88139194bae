// Stand-in for Photon Unity Networking's types (PUN, not rebuilt): players, rooms, room options, lobbies, targets, causes, the RPC attribute and the callbacks interface.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

/// <summary>
/// This stub names no disconnect causes, unlike PUN, which names each one.
/// </summary>
public enum DisconnectCause
{
}

/// <summary>
/// No lobby types are named here, unlike PUN's Default, SqlLobby and AsyncRandomLobby.
/// </summary>
public enum LobbyType : byte
{
}

public enum MatchmakingMode : byte
{
    FillRoom = 0
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby()
    {
        Name = string.Empty;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name ?? string.Empty;
        Type = type;
    }
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public bool CleanupCacheOnLeave = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class PhotonPlayer
{
    public int ID { get; private set; }
    public string name { get; set; }
    public bool isLocal { get; private set; }
    public Hashtable customProperties { get; private set; }

    internal PhotonPlayer(int id, string name, bool isLocal)
    {
        ID = id;
        this.name = name;
        this.isLocal = isLocal;
        customProperties = new Hashtable();
    }

    public override string ToString()
    {
        return "#" + ID + " '" + name + "'";
    }
}

public class RoomInfo
{
    protected internal string m_name;
    protected internal Hashtable m_properties = new Hashtable();

    public string name { get { return m_name; } }
    public Hashtable customProperties { get { return m_properties; } }
    public int playerCount { get; protected internal set; }
    public byte maxPlayers { get; set; }
    public bool open { get; set; } = true;
    public bool visible { get; set; } = true;
}

public class Room : RoomInfo
{
    internal Room(string name)
    {
        m_name = name;
    }

    /// <summary>
    /// This stub only copies the keys into the local table, null values included, with no server
    /// message or callback, unlike PUN, which sends the change to the room and removes null-valued
    /// keys.
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (System.Collections.DictionaryEntry kv in propertiesToSet)
        {
            m_properties[kv.Key] = kv.Value;
        }
    }
}

public class ServerSettings
{
    public string AppID = string.Empty;
}

public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public double timestamp;
    public PhotonView photonView;
}

public interface IPunCallbacks
{
    void OnConnectedToPhoton();
    void OnLeftRoom();
    void OnMasterClientSwitched(PhotonPlayer newMasterClient);
    void OnPhotonCreateRoomFailed(object[] codeAndMsg);
    void OnPhotonJoinRoomFailed(object[] codeAndMsg);
    void OnCreatedRoom();
    void OnJoinedLobby();
    void OnLeftLobby();
    void OnFailedToConnectToPhoton(DisconnectCause cause);
    void OnConnectionFail(DisconnectCause cause);
    void OnDisconnectedFromPhoton();
    void OnPhotonInstantiate(PhotonMessageInfo info);
    void OnReceivedRoomListUpdate();
    void OnJoinedRoom();
    void OnPhotonPlayerConnected(PhotonPlayer newPlayer);
    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer);
    void OnPhotonRandomJoinFailed(object[] codeAndMsg);
    void OnConnectedToMaster();
    void OnPhotonMaxCccuReached();
    void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged);
    void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps);
    void OnUpdatedFriendList();
    void OnCustomAuthenticationFailed(string debugMessage);
    void OnCustomAuthenticationResponse(Dictionary<string, object> data);
    void OnWebRpcResponse(OperationResponse response);
    void OnOwnershipRequest(object[] viewAndPlayer);
    void OnLobbyStatisticsUpdate();
}
