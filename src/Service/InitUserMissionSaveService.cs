/*
 * Makes sure every mission in the init mission master data has a user mission record. Missing
 * records are created and stored through the caller's transaction. Existing records are left
 * untouched, so running this again only adds records that are still missing.
 */
using MIDEFEN.Repository;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.MainMenu;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Deck;
using Mana.MasterContext;
using Mana.Model.Story;

namespace Mana.Service
{
	public class InitUserMissionSaveService : IStoreService
	{
		private InitMissionRepository _initMissionRepository;
		private UserMissionRepository _userMissionRepository;

		public InitUserMissionSaveService()
		{
			this._initMissionRepository = InitMissionRepository.GetRepository(MasterContextMap.Default);
			this._userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
		}

		public void Execute(IStorableDaoTransaction tx)
		{
			var initMissionModelList = this._initMissionRepository.CreateAll();
			foreach (InitMissionModel model in initMissionModelList)
			{
				// A record that already exists is left as it is, so any progress on that mission
				// is kept.
				UserMissionModel existingUserMissionModel = this._userMissionRepository.GetByMissionId(model.MissionID);
				if (existingUserMissionModel == null)
				{
					//始めてのミッションの場合、新規でユーザーミッションを生成する
					UserMissionModel userMissionModel = this._userMissionRepository.CreateNewRecord(model.MissionID);
					// The new record is stored under its MissionID in tx.
					this._userMissionRepository.StoreByMissionID(userMissionModel.MissionID, userMissionModel, tx);
				}
			}
		}
	}
}
