/*
 * Wraps a Photon RoomInfo and exposes its name and a copy of its custom properties.
 */
using System.Collections;

namespace Mana.Framework.RealtimeNetwork
{
	public class RNRoomInfo
	{
		RoomInfo _roomInfo;

		public RNRoomInfo(RoomInfo roomInfo) {
			_roomInfo = roomInfo;
		}

		public string name {
			get {
				return _roomInfo.name;
			}
		}

		/// <summary>
		/// Builds a new Hashtable on every read, so adding or removing entries in the result never
		/// changes the room's own properties.
		/// </summary>
		public Hashtable customProperties {
			get {
				Hashtable hash = new Hashtable();
				ExitGames.Client.Photon.Hashtable photonHash = _roomInfo.customProperties;
				foreach( DictionaryEntry dic in photonHash ) {
					hash[dic.Key] = dic.Value;
				}
				return hash;
			}
		}
	}
}
