/*
 * Gives the player a record for each master mission that has none. The new records are stored in
 * the caller's transaction.
 */
using System.Linq;
using MIDEFEN.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service
{
	/// <summary>
	/// すべてのミッションを開放する: every mission of the master that the player has no record of gets one.
	/// </summary>
	public class UserMissionUnlockService : IStoreService
	{
		private MissionRepository _missionRepository;
		private UserMissionRepository _userMissionRepository;

		public UserMissionUnlockService()
		{
			_missionRepository = new MissionRepository(MasterContextMap.Default);
			_userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
		}

		public void Execute(IStorableDaoTransaction tx)
		{
			foreach (var mission in _missionRepository.CreateAll())
			{
				// A mission that already has a record is skipped, so its existing record and
				// progress are left untouched.
				if (_userMissionRepository.GetByMissionId(mission.ID) == null)
				{
					var model = _userMissionRepository.CreateNewRecord(mission.ID);
					_userMissionRepository.StoreByMissionID(model.MissionID, model, tx);
				}
			}
		}
	}
}
