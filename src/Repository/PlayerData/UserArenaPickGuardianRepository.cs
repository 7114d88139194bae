/*
 * Maps stored pick-guardian entries, each holding three guardian ids, to
 * UserArenaPickGuardianModel and back. Store upserts the entry for the model's ID and registers it
 * with the transaction, and CreateSingleOrDefault reads the data as one record.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Repository.PlayerData
{
	/// <summary>
	/// UserArenaPickGuardianのリポジトリ。
	/// </summary>
	public class UserArenaPickGuardianRepository : PlayerDaoRepositoryBase<UserArenaPickGuardianData, UserArenaPickGuardianDataEntry, UserArenaPickGuardianModel>
	{
		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserArenaPickGuardianModel CreateById(uint id)
		{
			// ID 0 short-circuits to null without touching storage.
			if (id == 0) {
				return null;
			}

			var daoEntry = this.GetEntry(id);
			if (daoEntry == null) {
				return null;
			}

			return _CreateByEntry(daoEntry);
		}

		// すべてCreate
		public override List<UserArenaPickGuardianModel> CreateAll()
		{
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserArenaPickGuardianModel _CreateByEntry(UserArenaPickGuardianDataEntry daoEntry)
		{
			var model = new UserArenaPickGuardianModel(
				daoEntry.ID,
				daoEntry.GuardianId1,
				daoEntry.GuardianId2,
				daoEntry.GuardianId3
			);
			return model;
		}

		// Store
		public override void Store(UserArenaPickGuardianModel model, IStorableDaoTransaction tx)
		{
			// Inserts the entry when the ID is new, otherwise overwrites all three guardian slots.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.GuardianId1.Value = model.GuardianId1;
			entry.GuardianId2.Value = model.GuardianId2;
			entry.GuardianId3.Value = model.GuardianId3;

			tx.Register(entry);
		}

		// 返却できるモデルは常に１個。いない場合はNULLを返却。
		public UserArenaPickGuardianModel CreateSingleOrDefault()
		{
			// Returns null when empty; throws InvalidOperationException if more than one entry is
			// stored.
			return this.CreateAll().SingleOrDefault();
		}

	}
}
