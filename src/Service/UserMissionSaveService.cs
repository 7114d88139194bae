/*
 * Saves a fixed set of player mission records. Execute stores each one under its mission ID within
 * the caller's transaction.
 */
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Service
{
	/// <summary>
	/// 進行したミッションを保存する (mission ID ごとのレコード)
	/// </summary>
	public class UserMissionSaveService : IStoreService
	{
		private List<UserMissionModel> _models;
		private UserMissionRepository _userMissionRepository;

		public UserMissionSaveService(IEnumerable<UserMissionModel> models)
		{
			// The sequence is copied here, so later changes to the caller's collection do not
			// change what Execute stores.
			_models = new List<UserMissionModel>(models);
			_userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
		}

		public void Execute(IStorableDaoTransaction tx)
		{
			foreach (var model in _models)
			{
				_userMissionRepository.StoreByMissionID(model.MissionID, model, tx);
			}
		}
	}
}
