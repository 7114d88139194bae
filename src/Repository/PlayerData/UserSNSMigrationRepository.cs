/*
 * Maps the player's SNS migration entry, an ID plus one SNSMigrated value, to
 * UserSNSMigrationModel and back. Store finds or inserts the entry for the model's ID, copies the
 * value and registers the entry with the caller's transaction. Lookups by ID 0, or by an ID with
 * no stored entry, return null.
 */
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
	public class UserSNSMigrationRepository : PlayerDaoRepositoryBase<UserSNSMigrationData, UserSNSMigrationDataEntry, UserSNSMigrationModel>
	{
	    public override UserSNSMigrationModel CreateById(uint id)
	    {
	        if (id == 0)
	        {
	            return null;
	        }
	        var daoEntry = GetEntry(id);
	        if (daoEntry == null)
	        {
	            return null;
	        }

	        return _CreateByEntry(daoEntry);
		}

	    public override List<UserSNSMigrationModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserSNSMigrationModel _CreateByEntry(UserSNSMigrationDataEntry daoEntry)
		{
			var modelEntry = new UserSNSMigrationModel(
				id: daoEntry.ID,
				sNSMigrated: daoEntry.SNSMigrated
			);
			return modelEntry;
		}

		public override void Store(UserSNSMigrationModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.SNSMigrated = model.SNSMigrated;
			tx.Register(entry);
		}
	}
}
