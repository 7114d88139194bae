/*
 * Wraps a PhotonPlayer and exposes only its ID, which is read live from the wrapped object on each
 * access.
 */
namespace Mana.Framework.RealtimeNetwork
{
	public class RNPlayer {
		private PhotonPlayer _player;
		public RNPlayer(PhotonPlayer player) {
			_player = player;
		}
		public int ID {
			get {
				return _player.ID;
			}
		}
	}
}
