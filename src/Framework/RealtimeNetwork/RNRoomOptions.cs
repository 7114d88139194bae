/*
 * Room settings that CreateRoom copies into Photon's RoomOptions; the defaults give a visible,
 * open, two-player room.
 */
using System.Collections;

// room
namespace Mana.Framework.RealtimeNetwork
{
	public class RNRoomOptions
	{
		public bool isVisible = true;
		public bool isOpen = true;
		public int maxPlayers = 2;
		public bool cleanupCacheOnLeave = true;
		public Hashtable customRoomProperties = new Hashtable();
		public string[] customRoomPropertiesForLobby = new string[] {};
	}
}
