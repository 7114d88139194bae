using System.Linq;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Service.PvP
{
	/// <summary>
	/// Looks up the realtime server's application id for a game server id in the MultiplayServer
	/// master table.
	/// </summary>
	public class MultiplayServerService
	{
		private MultiplayServerRepository _multiplayServerRepository;

		public MultiplayServerService()
		{
			_multiplayServerRepository = new MultiplayServerRepository();
		}

		/// <summary>
		/// The application id of the row whose SakashoGameId is the given game id, or an empty
		/// string when the table has no such row.
		/// </summary>
		public string GetMultiplayServerAppId(string sakashoGameId)
		{
			MultiplayServerModel model = _multiplayServerRepository.CreateAll().FirstOrDefault(x => x.SakashoGameId == sakashoGameId);
			return model == null ? string.Empty : model.MultiplayServerAppId;
		}
	}
}
