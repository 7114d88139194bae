/*
 * Abstract Unity component that receives PUN callback messages and turns them into calls on an
 * IMessageHandlerDelegate. Each IPunCallbacks method forwards to a virtual OnRN* method. By
 * default those report failures as ServerError values through OnError and report successes through
 * the matching delegate method, so a subclass can override the OnRN* layer without touching Photon
 * signatures. SetDelegate must run before any forwarding callback fires, because every non-empty
 * default dereferences _delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Mana.Framework.RealtimeNetwork.Photon {
	public abstract class PhotonMessageHandlerBase : MonoBehaviour, IPunCallbacks {

		protected IMessageHandlerDelegate _delegate;

		protected PhotonMessageHandlerBase(){}
		
		public void SetDelegate(IMessageHandlerDelegate delegate_) {
			_delegate = delegate_;
		}
		public virtual void OnRNFailedToConnect() {
			_delegate.OnError(ServerError.OnFailedToConnectToServer);
		}

		public virtual void OnRNDisconnected() {
			_delegate.OnError(ServerError.OnDisconnectedFromServer);
		}

		public virtual void OnRNJoinRoomFailed(object[] codeAndMsg) {
			_delegate.OnError(ServerError.OnJoinRoomFailed);
		}

		public virtual void OnRNCreateRoomFailed(object[] codeAndMsg) {
			_delegate.OnError(ServerError.OnCreateRoomFailed);
		}

		public virtual void OnRNConnectionFail() {
			_delegate.OnError(ServerError.OnConnectionFail);
		}

		/// <summary>
		/// A remote player leaving is reported through OnError rather than as a separate event.
		/// </summary>
		public virtual void OnRNPlayerDisconnected() {
			_delegate.OnError(ServerError.OnPlayerDisconnected);
		}

		/// <summary>
		/// Uses the same ServerError as a named join failure, so the delegate cannot tell the two
		/// apart; codeAndMsg is not passed on.
		/// </summary>
		public virtual void OnRNRandomJoinFailed(object[] codeAndMsg) {
			_delegate.OnError(ServerError.OnJoinRoomFailed);
		}

		public virtual void OnRNConnected() {
			_delegate.OnConnected();
		}

		public virtual void OnRNJoinedRoom() {
			_delegate.OnJoinedRoom();
		}

		public virtual void OnRNLeftRoom() {
			_delegate.OnLeftRoom();
		}

		/// <summary>
		/// Empty by default, so a successful room creation reaches the delegate only if a subclass
		/// overrides this.
		/// </summary>
		public virtual void OnRNCreatedRoom() {
		}

		public virtual void OnRNPlayerConnected() {
			_delegate.OnPlayerConnected();
		}

		public virtual void OnRNJoinedLobby() {
			_delegate.OnJoinedLobby();
		}

		#region IPunCallbacks implementation
		/// <summary>
		/// The delegate's OnConnected fires here; OnConnectedToMaster below stays empty.
		/// </summary>
		public void OnConnectedToPhoton() {
			OnRNConnected();
		}

		public void OnLeftRoom() {
			OnRNLeftRoom();
		}

		public void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
		}

		public void OnPhotonCreateRoomFailed(object[] codeAndMsg) {
			OnRNCreateRoomFailed(codeAndMsg);
		}

		public void OnCreatedRoom() {
			OnRNCreatedRoom();
		}

		public void OnJoinedLobby() {
			OnRNJoinedLobby();
		}

		public void OnLeftLobby() {
		}

		/// <summary>
		/// The DisconnectCause is dropped; only the fixed ServerError reaches the delegate.
		/// </summary>
		public void OnFailedToConnectToPhoton(DisconnectCause cause) {
			OnRNFailedToConnect ();
		}

		public void OnConnectionFail(DisconnectCause cause) {
			OnRNConnectionFail();
		}

		public void OnDisconnectedFromPhoton() {
			OnRNDisconnected();
		}

		public void OnPhotonInstantiate(PhotonMessageInfo info) {
		}

		public void OnReceivedRoomListUpdate() {
		}

		public void OnJoinedRoom() {
			OnRNJoinedRoom();
		}

		public void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
			OnRNPlayerConnected();
		}

		public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
			OnRNPlayerDisconnected();
		}

		public void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
			OnRNJoinRoomFailed(codeAndMsg);
		}

		public void OnPhotonRandomJoinFailed(object[] codeAndMsg) {
			OnRNRandomJoinFailed(codeAndMsg);
		}

		public void OnConnectedToMaster() {
		}

		public void OnPhotonMaxCccuReached() {
		}

		public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) {
		}

		public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) {
		}

		public void OnUpdatedFriendList() {
		}

		public void OnCustomAuthenticationFailed(string debugMessage) {
		}

		public void OnCustomAuthenticationResponse(Dictionary<string, object> data) {
		}

		public void OnWebRpcResponse(OperationResponse response) {
		}

		public void OnOwnershipRequest(object[] viewAndPlayer) {
		}

		public void OnLobbyStatisticsUpdate() {
		}
		#endregion

		#region Supplement
		/// <summary>
		/// Parses the first element's string form, so {10, "msg"} gives 10. An empty array gives 0,
		/// and a first element whose text is not an integer makes int.Parse throw FormatException.
		/// </summary>
		protected int _GetErrorCode(object[] codeAndMsg) {
			if( codeAndMsg.Length > 0 ) {
				return int.Parse(codeAndMsg[0].ToString());
			}
			return 0;
		}
		/// <summary>
		/// Returns the second element's text, or an empty string when there are fewer than two
		/// elements; a null second element throws.
		/// </summary>
		protected string _GetErrorMessage(object[] codeAndMsg) {
			if( codeAndMsg.Length > 1 ) {
				return codeAndMsg[1].ToString();
			}
			return string.Empty;
		}
		#endregion
	}

}
