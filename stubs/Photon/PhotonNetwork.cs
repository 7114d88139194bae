// Stand-in for Photon Unity Networking (PUN, not rebuilt): an in-process realtime server with rooms; each PhotonClient is one connection, PhotonNetwork speaks for the current one, and callbacks and RPCs reach the other clients' objects on the next frame.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;

/// <summary>One connection to the in-process server: its player, room, views and queued messages.</summary>
public class PhotonClient
{
    private static int s_nextPlayerId = 1;

    internal readonly Queue<System.Action> inbox = new Queue<System.Action>();
    internal readonly List<PhotonView> views = new List<PhotonView>();
    internal PhotonServer.ServerRoom serverRoom;
    internal string lastRoomName;

    public bool connected { get; internal set; }
    public PhotonPlayer player { get; private set; }
    public bool isMessageQueueRunning = true;
    public HashSet<GameObject> SendMonoMessageTargets;
    public bool autoCleanUpPlayerObjects = true;
    public bool automaticallySyncScene;

    public PhotonClient()
    {
        player = new PhotonPlayer(s_nextPlayerId++, string.Empty, true);
    }

    internal void Post(System.Action message)
    {
        inbox.Enqueue(message);
        PhotonHost.Ensure();
    }

    /// <summary>Calls the callback on the message targets, or on every active script when none are set.</summary>
    internal void Callback(string method, params object[] args)
    {
        IEnumerable<GameObject> targets = SendMonoMessageTargets != null
            ? SendMonoMessageTargets.ToArray()
            : Object.FindObjectsOfType<MonoBehaviour>().Select(m => m.gameObject).Distinct().ToArray();
        foreach (GameObject go in targets)
        {
            if (go == null)
            {
                continue;
            }
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null && m.GetParameters().Length == args.Length)
                {
                    m.Invoke(mb, args);
                }
            }
        }
    }

    /// <summary>Delivers the queued messages, with this client as PhotonNetwork's current one meanwhile.</summary>
    internal void Deliver()
    {
        if (!isMessageQueueRunning)
        {
            return;
        }
        PhotonClient previous = PhotonNetwork.Client;
        PhotonNetwork.Client = this;
        try
        {
            int n = inbox.Count;
            for (int i = 0; i < n && isMessageQueueRunning; i++)
            {
                inbox.Dequeue()();
            }
        }
        finally
        {
            PhotonNetwork.Client = previous;
        }
    }
}

/// <summary>The in-process server: rooms by name and the clients connected to it.</summary>
public static class PhotonServer
{
    internal class ServerRoom
    {
        public Room room;
        public TypedLobby lobby;
        public readonly List<PhotonClient> members = new List<PhotonClient>();
        public PhotonClient master;
    }

    internal static readonly Dictionary<string, ServerRoom> rooms = new Dictionary<string, ServerRoom>();
    internal static readonly List<PhotonClient> clients = new List<PhotonClient>();

    /// <summary>The rooms open now, by name.</summary>
    public static IEnumerable<Room> Rooms
    {
        get { return rooms.Values.Select(r => r.room).ToArray(); }
    }

    /// <summary>Forgets every room and client (between tests).</summary>
    public static void Reset()
    {
        rooms.Clear();
        clients.Clear();
        PhotonNetwork.Client = null;
    }

    internal static void Join(PhotonClient client, ServerRoom sr)
    {
        sr.members.Add(client);
        if (sr.master == null)
        {
            sr.master = client;
        }
        sr.room.playerCount = sr.members.Count;
        client.serverRoom = sr;
        client.lastRoomName = sr.room.name;
        client.Post(() => client.Callback("OnJoinedRoom"));
        foreach (PhotonClient other in sr.members.Where(m => m != client))
        {
            PhotonPlayer newPlayer = client.player;
            other.Post(() => other.Callback("OnPhotonPlayerConnected", newPlayer));
        }
    }

    internal static void Leave(PhotonClient client)
    {
        ServerRoom sr = client.serverRoom;
        if (sr == null)
        {
            return;
        }
        sr.members.Remove(client);
        client.serverRoom = null;
        sr.room.playerCount = sr.members.Count;
        PhotonPlayer leaving = client.player;
        foreach (PhotonClient other in sr.members)
        {
            other.Post(() => other.Callback("OnPhotonPlayerDisconnected", leaving));
        }
        if (sr.master == client)
        {
            sr.master = sr.members.FirstOrDefault();
            if (sr.master != null)
            {
                PhotonPlayer newMaster = sr.master.player;
                foreach (PhotonClient other in sr.members)
                {
                    other.Post(() => other.Callback("OnMasterClientSwitched", newMaster));
                }
            }
        }
        if (sr.members.Count == 0)
        {
            rooms.Remove(sr.room.name);
        }
    }
}

/// <summary>Delivers the clients' queued messages once a frame.</summary>
internal sealed class PhotonHost : MonoBehaviour
{
    private static PhotonHost s_host;

    internal static void Ensure()
    {
        if (s_host == null)
        {
            GameObject go = new GameObject("[PhotonHost]");
            Object.DontDestroyOnLoad(go);
            s_host = go.AddComponent<PhotonHost>();
        }
    }

    private void Update()
    {
        foreach (PhotonClient client in PhotonServer.clients.ToArray())
        {
            client.Deliver();
        }
    }
}

public static class PhotonNetwork
{
    private static PhotonClient s_client;

    /// <summary>The connection PhotonNetwork speaks for; a test with two players switches it.</summary>
    public static PhotonClient Client
    {
        get
        {
            if (s_client == null)
            {
                s_client = new PhotonClient();
            }
            return s_client;
        }
        set { s_client = value; }
    }

    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static float BackgroundTimeout;
    public static int unreliableCommandsLimit = 10;

    public static int ResentReliableCommands
    {
        // Always 0 here; PUN reports how many reliable commands the connection had to resend.
        get { return 0; }
    }

    public static bool autoCleanUpPlayerObjects
    {
        get { return Client.autoCleanUpPlayerObjects; }
        set { Client.autoCleanUpPlayerObjects = value; }
    }

    public static bool automaticallySyncScene
    {
        get { return Client.automaticallySyncScene; }
        set { Client.automaticallySyncScene = value; }
    }

    public static bool isMessageQueueRunning
    {
        get { return Client.isMessageQueueRunning; }
        set { Client.isMessageQueueRunning = value; }
    }

    public static HashSet<GameObject> SendMonoMessageTargets
    {
        get { return Client.SendMonoMessageTargets; }
        set { Client.SendMonoMessageTargets = value; }
    }

    public static bool connected
    {
        get { return Client.connected; }
    }

    public static bool inRoom
    {
        get { return Client.serverRoom != null; }
    }

    public static Room room
    {
        get { return Client.serverRoom != null ? Client.serverRoom.room : null; }
    }

    public static PhotonPlayer player
    {
        get { return Client.player; }
    }

    public static string playerName
    {
        get { return Client.player.name; }
        set { Client.player.name = value; }
    }

    public static bool isMasterClient
    {
        get { return Client.serverRoom != null && Client.serverRoom.master == Client; }
    }

    public static PhotonPlayer[] playerList
    {
        get
        {
            return Client.serverRoom != null
                ? Client.serverRoom.members.Select(m => m.player).ToArray()
                : new PhotonPlayer[0];
        }
    }

    /// <summary>Connects the current client; OnConnectedToPhoton, OnConnectedToMaster and OnJoinedLobby follow.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        // The gameVersion argument is ignored, so clients of any version meet in the same rooms;
        // PUN keeps players of different game versions apart.
        PhotonClient c = Client;
        if (c.connected)
        {
            return false;
        }
        c.connected = true;
        if (!PhotonServer.clients.Contains(c))
        {
            PhotonServer.clients.Add(c);
        }
        c.Post(() => c.Callback("OnConnectedToPhoton"));
        c.Post(() => c.Callback("OnConnectedToMaster"));
        c.Post(() => c.Callback("OnJoinedLobby"));
        return true;
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, new RoomOptions(), null);
    }

    /// <summary>Makes the room and joins it (OnCreatedRoom, OnJoinedRoom); a taken name fails with OnPhotonCreateRoomFailed.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        PhotonClient c = Client;
        if (!c.connected || c.serverRoom != null)
        {
            return false;
        }
        string name = string.IsNullOrEmpty(roomName) ? System.Guid.NewGuid().ToString() : roomName;
        if (PhotonServer.rooms.ContainsKey(name))
        {
            c.Post(() => c.Callback("OnPhotonCreateRoomFailed", new object[] { new object[] { (short)32766, "A game with the specified id already exist." } }));
            return true;
        }
        RoomOptions options = roomOptions ?? new RoomOptions();
        Room room = new Room(name) { maxPlayers = options.MaxPlayers, open = options.IsOpen, visible = options.IsVisible };
        if (options.CustomRoomProperties != null)
        {
            room.SetCustomProperties(options.CustomRoomProperties);
        }
        PhotonServer.ServerRoom sr = new PhotonServer.ServerRoom { room = room, lobby = typedLobby ?? new TypedLobby() };
        PhotonServer.rooms[name] = sr;
        c.Post(() => c.Callback("OnCreatedRoom"));
        PhotonServer.Join(c, sr);
        return true;
    }

    private static bool _CanJoin(PhotonServer.ServerRoom sr)
    {
        return sr.room.open && (sr.room.maxPlayers == 0 || sr.members.Count < sr.room.maxPlayers);
    }

    /// <summary>Joins the named room; a missing, closed or full room fails with OnPhotonJoinRoomFailed.</summary>
    public static bool JoinRoom(string roomName)
    {
        PhotonClient c = Client;
        if (!c.connected || c.serverRoom != null)
        {
            return false;
        }
        PhotonServer.ServerRoom sr;
        // A closed or full room fails with the same code and message as a missing one; PUN reports
        // those cases with codes of their own.
        if (roomName == null || !PhotonServer.rooms.TryGetValue(roomName, out sr) || !_CanJoin(sr))
        {
            c.Post(() => c.Callback("OnPhotonJoinRoomFailed", new object[] { new object[] { (short)32758, "Game does not exist" } }));
            return true;
        }
        PhotonServer.Join(c, sr);
        return true;
    }

    /// <summary>
    /// Joins the first open, visible room of the lobby that has room and holds the expected properties;
    /// none fails with OnPhotonRandomJoinFailed.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter, string[] expectedUsers = null)
    {
        // The matchingType and expectedUsers arguments are ignored: the first fitting room in the
        // dictionary's order is taken and no slots are reserved, unlike PUN.
        PhotonClient c = Client;
        if (!c.connected || c.serverRoom != null)
        {
            return false;
        }
        string lobbyName = typedLobby != null ? typedLobby.Name : string.Empty;
        PhotonServer.ServerRoom found = PhotonServer.rooms.Values.FirstOrDefault(sr =>
            sr.room.visible && _CanJoin(sr) && sr.lobby.Name == lobbyName
            && (expectedMaxPlayers == 0 || sr.room.maxPlayers == expectedMaxPlayers)
            && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.Cast<System.Collections.DictionaryEntry>().All(kv => Equals(sr.room.customProperties[kv.Key], kv.Value)))
            && _MatchesSqlFilter(sr.room.customProperties, sqlLobbyFilter));
        if (found == null)
        {
            c.Post(() => c.Callback("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } }));
            return true;
        }
        PhotonServer.Join(c, found);
        return true;
    }

    /// <summary>
    /// A SQL lobby's filter over the rooms' lobby properties (C0..C9): clauses joined by AND, each "Cn = v" or
    /// "Cn NOT IN (a, b)", compared as numbers; an empty filter lets every room through.
    /// </summary>
    private static bool _MatchesSqlFilter(Hashtable properties, string filter)
    {
        if (string.IsNullOrEmpty(filter))
        {
            return true;
        }
        foreach (string clause in System.Text.RegularExpressions.Regex.Split(filter, @"\s+AND\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(clause.Trim(), @"^(\w+)\s*(=|NOT\s+IN)\s*\(?([^)]*)\)?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                return false;
            }
            object value = properties[m.Groups[1].Value];
            string[] listed = m.Groups[3].Value.Split(',').Select(v => v.Trim()).ToArray();
            bool listedHasValue = value != null && listed.Contains(System.Convert.ToInt64(value).ToString());
            if (m.Groups[2].Value == "=" ? !listedHasValue : listedHasValue)
            {
                return false;
            }
        }
        return true;
    }

    public static bool LeaveRoom()
    {
        PhotonClient c = Client;
        if (c.serverRoom == null)
        {
            return false;
        }
        PhotonServer.Leave(c);
        c.Post(() => c.Callback("OnLeftRoom"));
        return true;
    }

    public static void Disconnect()
    {
        PhotonClient c = Client;
        if (!c.connected)
        {
            return;
        }
        if (c.serverRoom != null)
        {
            PhotonServer.Leave(c);
            c.Post(() => c.Callback("OnLeftRoom"));
        }
        c.connected = false;
        c.Post(() => c.Callback("OnDisconnectedFromPhoton"));
    }

    /// <summary>Connects again and joins the room last left, when it is still there.</summary>
    public static bool ReconnectAndRejoin()
    {
        PhotonClient c = Client;
        PhotonServer.ServerRoom sr;
        if (c.lastRoomName == null || !PhotonServer.rooms.TryGetValue(c.lastRoomName, out sr))
        {
            return false;
        }
        c.connected = true;
        if (!PhotonServer.clients.Contains(c))
        {
            PhotonServer.clients.Add(c);
        }
        PhotonServer.Join(c, sr);
        return true;
    }

    /// <summary>Queues the call at every target client's view with the same id (buffered targets act as unbuffered).</summary>
    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        PhotonClient sender = view.client ?? Client;
        PhotonServer.ServerRoom sr = sender.serverRoom;
        List<PhotonClient> recipients = new List<PhotonClient>();
        switch (target)
        {
            case PhotonTargets.All:
            case PhotonTargets.AllBuffered:
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                // For All, PUN runs the call on the sender at once; here the sender's own call is
                // queued like the others' and runs on a later frame.
                recipients.Add(sender);
                if (sr != null)
                {
                    recipients.AddRange(sr.members.Where(m => m != sender));
                }
                break;
            case PhotonTargets.Others:
            case PhotonTargets.OthersBuffered:
                if (sr != null)
                {
                    recipients.AddRange(sr.members.Where(m => m != sender));
                }
                break;
            case PhotonTargets.MasterClient:
                recipients.Add(sr != null && sr.master != null ? sr.master : sender);
                break;
        }
        PhotonMessageInfo info = new PhotonMessageInfo { sender = sender.player, timestamp = Time.realtimeSinceStartup };
        int viewId = view.viewID;
        foreach (PhotonClient r in recipients)
        {
            PhotonClient to = r;
            to.Post(() => PhotonView.Invoke(to, viewId, methodName, parameters, info));
        }
    }
}

/// <summary>Names the object RPCs are sent from and to; it belongs to the client current when it woke.</summary>
public class PhotonView : MonoBehaviour
{
    public int viewID;
    internal PhotonClient client;

    private void Awake()
    {
        client = PhotonNetwork.Client;
        client.views.Add(this);
    }

    private void OnDestroy()
    {
        if (client != null)
        {
            client.views.Remove(this);
        }
    }

    public void RpcSecure(string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
    {
        // The encrypt flag is ignored and the call goes out the same either way, whereas PUN
        // encrypts the parameters when it is set.
        PhotonNetwork.SendRpc(this, methodName, target, parameters);
    }

    /// <summary>Calls the [PunRPC] methods of that name on the components of the client's view with the id.</summary>
    internal static void Invoke(PhotonClient client, int viewId, string methodName, object[] parameters, PhotonMessageInfo info)
    {
        PhotonView view = client.views.FirstOrDefault(v => v != null && v.viewID == viewId);
        if (view == null)
        {
            Debug.LogError("PhotonView with ID " + viewId + " not found for RPC " + methodName);
            return;
        }
        info.photonView = view;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
                {
                    continue;
                }
                ParameterInfo[] ps = m.GetParameters();
                object[] args = parameters ?? new object[0];
                if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                {
                    args = args.Concat(new object[] { info }).ToArray();
                }
                if (ps.Length == args.Length)
                {
                    m.Invoke(mb, args);
                }
            }
        }
    }
}
