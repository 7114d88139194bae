/*
 * Wraps the static PhotonNetwork API behind INetwork so callers work with RN* wrapper types
 * instead of Photon types. The constructor sets Photon's global options and finds or creates the
 * one PhotonView that carries both outgoing RPCs and the listener component, which receives Init
 * with this wrapper via SendMessage. Room and player wrappers are cached in static fields and
 * dropped by OnLeftRoom. Each RPC is sent with RpcSecure, and calls whose name is in _StashList
 * are also recorded so that SendAllRPCHistory can resend them in their original order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Mana.Framework.RealtimeNetwork.Photon;

namespace Mana.Framework.RealtimeNetwork.Network
{
	public class MyPhotonNetwork : INetwork {


		#region Fields
		
		/// <summary>
		/// CheckReliable disconnects only when the resent count goes above this, so 6 resent
		/// commands trigger a disconnect and 5 do not.
		/// </summary>
		private static readonly int THRESHOLD_RELIABLE_COMMANDS = 5;
		//! Time before a background client is disconnected (to allow users to multitask without quitting the app).
		private static readonly float BACKGROUND_TIMEOUT = 5f;

		private PhotonView _photonView;
		/// <summary>
		/// Static, so it is shared by every instance; the room getter creates it on first read,
		/// OnLeftRoom clears it, and Disconnect clears it after a successful leave.
		/// </summary>
		private static RNRoom _room = null;
		private static RNPlayer _player = null;
		#endregion

		#region Constructor
		public MyPhotonNetwork(string applicationId) {


			// PhotonNetwork is static, so these values change Photon's settings for all of its
			// users, not just this wrapper.
			PhotonNetwork.PhotonServerSettings.AppID = applicationId;
			PhotonNetwork.BackgroundTimeout = BACKGROUND_TIMEOUT;
			PhotonNetwork.unreliableCommandsLimit = 20;
			// このMonoBehaviour-Objectが削除されると他プレイヤーのオブジェクトまでが削除されてしまう
			if( PhotonNetwork.autoCleanUpPlayerObjects == true ) {
				PhotonNetwork.autoCleanUpPlayerObjects = false;
			}
			
			// Reuses the first PhotonView found in the scene; RPC sending and listener components
			// both attach to it.
			_photonView = UnityEngine.Object.FindObjectOfType<PhotonView>();
			//! シーン上にない場合自前で作り、しかも他人のPhotonViewと被らないIDを強制的に指定する
			if( _photonView == null ) {
				GameObject gObj = new GameObject("PhotonViewObject");
				gObj.AddComponent<PhotonView>();
				_photonView = gObj.GetComponent<PhotonView>();
				//! IDは1が使われることはないため流用する
				_photonView.viewID = 1;
				// Restricts Photon's MonoBehaviour callback messages to this object, so a listener
				// added here by SetListener receives callbacks such as OnJoinedRoom.
				PhotonNetwork.SendMonoMessageTargets = new HashSet<GameObject>{gObj};
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Expects a PhotonMessageHandlerBase component to already be on the view's GameObject;
		/// without one, listener is null and reading its gameObject fails.
		/// </summary>
		public void Initialize() {
			var listener = GetListener<PhotonMessageHandlerBase>();
			listener.gameObject.SendMessage("Init", this);
		}

		public void CheckReliable() {
			if( PhotonNetwork.ResentReliableCommands > THRESHOLD_RELIABLE_COMMANDS){
				Disconnect();
			}
		}

		/// <summary>
		/// Returns early when a T is already attached; otherwise it removes the current handler,
		/// adds T and sends it Init. Unity's Destroy takes effect at the end of the frame, so both
		/// components are on the object until then.
		/// </summary>
		public void SetListener<T>() {
			if( GetListener<T>() != null ) {
				return;
			}
			var listener = GetListener<PhotonMessageHandlerBase>();
			if( listener != null ) {
				MonoBehaviour.Destroy(listener);
			}
			_photonView.gameObject.AddComponent(typeof(T));
			var listenerObj = _photonView.gameObject.GetComponent(typeof(T));
			listenerObj.gameObject.SendMessage("Init", this);
		}

		public T GetListener<T>() {
			return _photonView.gameObject.GetComponent<T>();
		}

		public bool inRoom {
			get {
				return PhotonNetwork.inRoom;
			}
		}

		public bool isMasterClient {
			get {
				return PhotonNetwork.isMasterClient;
			}
		}

		public bool connected {
			get {
				return PhotonNetwork.connected;
			}
		}

		public bool isMessageQueueRunning {
			get {
				return PhotonNetwork.isMessageQueueRunning;
			}
			set {
				PhotonNetwork.isMessageQueueRunning = value;
			}
		}

		public bool automaticallySyncScene {
			get {
				return PhotonNetwork.automaticallySyncScene;
			}
			set {
				PhotonNetwork.automaticallySyncScene = value;
			}
		}

		public bool autoCleanUpPlayerObjects { 
			get {
				return PhotonNetwork.autoCleanUpPlayerObjects;
			}
			set {
				PhotonNetwork.autoCleanUpPlayerObjects = value;
			}
		}

		/// <summary>
		/// Built from PhotonNetwork.room on first read and then returned unchanged until OnLeftRoom
		/// clears it, so it keeps whatever room Photon reported at that first read.
		/// </summary>
		public RNRoom room {
			get {
				if( _room == null ) {
					_room = new RNRoom(PhotonNetwork.room);
				}
				return _room;
			}
		}

		public RNPlayer player {
			get {
				if( _player == null ) {
					_player = new RNPlayer(PhotonNetwork.player);
				}
				return _player;
			}
		}

		public RNPlayer[] playerList {
			get {
				// Unlike room and player, this builds fresh wrappers on every read, so the array
				// always matches Photon's current player list.
				return PhotonNetwork.playerList.Select(photonPlayer => {return new RNPlayer(photonPlayer);}).ToArray();
			}
		}

		public string playerName {
			get {
				return PhotonNetwork.playerName;
			}
			set {
				PhotonNetwork.playerName = value;
			}
		}

		/// <summary>
		/// Returns false without contacting Photon when not in a room; otherwise it returns
		/// Photon's own result.
		/// </summary>
		public bool LeaveRoom() {
			if( PhotonNetwork.inRoom ) {
				return PhotonNetwork.LeaveRoom();
			}
			return false;
		}

		/// <summary>
		/// Clears both cached wrappers so the next room or player read rebuilds them from Photon's
		/// current state.
		/// </summary>
		public void OnLeftRoom() {
				_room = null;
				_player = null;
		}

		/// <summary>
		/// Passes the visibility, open state and player limit given here on with the room name.
		/// </summary>
		public bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers) {
			RoomOptions photonRoomOptions = new RoomOptions(){
				IsVisible = isVisible,
				IsOpen = isOpen,
				MaxPlayers = (byte)maxPlayers
			};
			return PhotonNetwork.CreateRoom(roomName, photonRoomOptions, null);
		}

		/// <summary>
		/// Copies the custom properties entry by entry into Photon's own Hashtable type, and maps
		/// the lobby only when one is given; a null typedLobby passes null to Photon.
		/// </summary>
		public bool CreateRoom(string roomName, RNRoomOptions roomOptions, RNTypedLobby typedLobby) {
			
			ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
			foreach( DictionaryEntry dic in roomOptions.customRoomProperties ) {
				hash[dic.Key] = dic.Value;
			}
			// In an unchecked context the byte cast keeps only the low 8 bits, so a maxPlayers of
			// 300 becomes 44.
			RoomOptions photonRoomOptions = new RoomOptions(){
				IsVisible = roomOptions.isVisible, 
				IsOpen = roomOptions.isOpen, 
				MaxPlayers = (byte)roomOptions.maxPlayers,
				CleanupCacheOnLeave = roomOptions.cleanupCacheOnLeave,
				CustomRoomProperties = hash,
				CustomRoomPropertiesForLobby = roomOptions.customRoomPropertiesForLobby
			};
			TypedLobby photonTypedLobby = null;
			if( typedLobby != null ) {
				// The enum cast converts by numeric value, not by name, so RNLobbyType values must
				// line up with Photon's LobbyType values.
				photonTypedLobby = new TypedLobby(typedLobby.Name, (LobbyType)typedLobby.Type);
			}

			return PhotonNetwork.CreateRoom(roomName, photonRoomOptions, photonTypedLobby);
		}

		public bool JoinRoom(string roomName) {
			return PhotonNetwork.JoinRoom(roomName);
		}

		public bool JoinRandomRoom(IDictionary expectedCustomRoomProperties, byte expectedMaxPlayers, RNTypedLobby typedLobby, string sqlLobbyFilter) {
			
			ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
			// The parameter is cast to Dictionary<string, object>, so any other IDictionary type
			// throws InvalidCastException, and a null argument throws when the loop enumerates it.
			foreach( KeyValuePair<string, object> keyValue in (Dictionary<string, object>)expectedCustomRoomProperties ) {
				hash[keyValue.Key] = keyValue.Value;
			}
			TypedLobby photonTypedLobby = null;
			if( typedLobby != null ) {
				photonTypedLobby = new TypedLobby(typedLobby.Name, (LobbyType)typedLobby.Type);
			}

			// The matchmaking mode is fixed to FillRoom; callers cannot choose another mode.
			return PhotonNetwork.JoinRandomRoom(hash, expectedMaxPlayers, MatchmakingMode.FillRoom, photonTypedLobby, sqlLobbyFilter, null);
		}

		public RNRoomInfo[] GetRoomList() {
			return null;
		}

		/// <summary>
		/// Returns true without reconnecting when already connected.
		/// </summary>
		public bool Connect(string gameVersion) {
			if( !connected ) {
				return PhotonNetwork.ConnectUsingSettings("1.0");
			}
			return true;
		}

		public bool ReconnectAndRejoin() {
			return PhotonNetwork.ReconnectAndRejoin();
		}

		/// <summary>
		/// Does nothing when not connected. Inside a room it leaves first and clears the cached
		/// room only if Photon accepts the leave request.
		/// </summary>
		public void Disconnect() {
			if( PhotonNetwork.connected == true ) {
				if( PhotonNetwork.inRoom == true ) {
					if( PhotonNetwork.LeaveRoom() == true ) {
						_room = null;
					}
				}
				PhotonNetwork.Disconnect();
			}
		}

		public void RPC(string methodName, RNTarget target, params object[] parameters) {
			// Starts as Others, so an RNTarget value that has no case below is sent to other
			// players only.
			PhotonTargets targets = PhotonTargets.Others;
			switch(target) {
				case RNTarget.All:
					targets = PhotonTargets.All;
					break;
				case RNTarget.Others:
					targets = PhotonTargets.Others;
					break;
				case RNTarget.OthersBuffered:
					targets = PhotonTargets.OthersBuffered;
					break;
				case RNTarget.MasterClient:
					targets = PhotonTargets.MasterClient;
					break;
				case RNTarget.AllViaServer:
					targets = PhotonTargets.AllViaServer;
					break;
			}
			// The command is recorded before it is sent, so it stays in the history even if the
			// send throws.
			_Push(methodName, targets, parameters);
			// The true argument is RpcSecure's encrypt flag.
			_photonView.RpcSecure(methodName, targets, true, parameters);
		}
		#endregion

		#region RPC命令の履歴管理
		/// <summary>
		/// Only RPCs with these method names are kept for replay; RPCs with any other name are sent
		/// but not recorded.
		/// </summary>
		private string[] _StashList = new string[]{
			"_TurnEnd",
			"_EnableGotoNextPhase",
			"_UseCard",
			"_Attack",
			"_UseHeroPower",
			"_GiveUp"
		};

		private struct RpcCommand
		{
			public string methodName;
			public PhotonTargets targets;
			public object[] parameters;
		}
		/// <summary>
		/// Entries are only ever added, never removed, so a replay resends every recorded command
		/// since this instance was constructed.
		/// </summary>
		List<RpcCommand> rpcHistoryList = new List<RpcCommand>();
		/// <summary>
		/// Resends each recorded command with its original targets and parameters. It calls
		/// RpcSecure directly, bypassing _Push, so replays are not recorded a second time.
		/// </summary>
		public void SendAllRPCHistory() {
			rpcHistoryList.ForEach(_ExecuteRpcCommand);
		}
		
		private void _Push(string methodName, PhotonTargets target, params object[] parameters) {
			if( _StashList.Contains(methodName) == false ) {
				return;
			}
			RpcCommand cmd;
			cmd = new RpcCommand();
			cmd.methodName = methodName;
			cmd.targets = target;
			// Stores a reference to the argument array, not a copy, so later changes the caller
			// makes to that array show up in replays.
			cmd.parameters = parameters;
			rpcHistoryList.Add(cmd);
		}
		private void _ExecuteRpcCommand(RpcCommand cmd) {
			_photonView.RpcSecure(cmd.methodName, cmd.targets, true, cmd.parameters);
		}
		#endregion
	}

}
