/*
 * Maps stored pick-card entries, each holding three card ids, to UserArenaPickCardModel and back.
 * Store upserts the entry for the model's ID and registers it with the transaction, and
 * CreateSingleOrDefault reads the data as one record.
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
	/// UserArenaPickCardのリポジトリ。
	/// </summary>
	public class UserArenaPickCardRepository : PlayerDaoRepositoryBase<UserArenaPickCardData, UserArenaPickCardDataEntry, UserArenaPickCardModel>
	{
		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserArenaPickCardModel CreateById(uint id)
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
		public override List<UserArenaPickCardModel> CreateAll()
		{
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserArenaPickCardModel _CreateByEntry(UserArenaPickCardDataEntry daoEntry)
		{
			var model = new UserArenaPickCardModel(
				daoEntry.ID,
				daoEntry.CardId1,
				daoEntry.CardId2,
				daoEntry.CardId3
			);
			return model;
		}

		// Store
		public override void Store(UserArenaPickCardModel model, IStorableDaoTransaction tx)
		{
			// Inserts the entry when the ID is new, otherwise overwrites all three card slots.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.CardId1.Value = model.CardId1;
			entry.CardId2.Value = model.CardId2;
			entry.CardId3.Value = model.CardId3;

			tx.Register(entry);
		}

		// 返却できるモデルは常に１個。いない場合はNULLを返却。
		public UserArenaPickCardModel CreateSingleOrDefault()
		{
			// Returns null when empty; throws InvalidOperationException if more than one entry is
			// stored.
			return this.CreateAll().SingleOrDefault();
		}

	}
}
