/*
 * Wraps a Photon Room so callers can read its name, player count and custom properties and change
 * its open and visible flags.
 */
using System.Collections;

namespace Mana.Framework.RealtimeNetwork
{
	public class RNRoom {

		private Room _room;
		public RNRoom(Room room) {
			_room = room;
		}

		public string name {
			get {
				return _room.name;
			}
		}

		public int playerCount {
			get {
				return _room.playerCount;
			}
		}

		public bool open {
			get {
				return _room.open;
			}
			// Writes straight through to the wrapped Room; no local copy is kept.
			set {
				_room.open = value;
			}
		}

		public bool visible {
			get {
				return _room.visible;
			}
			set {
				_room.visible = value;
			}
		}

		public IDictionary customProperties { 
			get {
				return _room.customProperties;
			}
		}
	}
}
