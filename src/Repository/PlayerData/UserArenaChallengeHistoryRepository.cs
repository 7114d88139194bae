/*
 * Keeps a player's arena challenge history through the live player DAO: win and loss counts,
 * guardian ID and card IDs. Models are built from entries by unwrapping the guarded card IDs to
 * plain uints. Store copies a model into the wrapped fields and registers the entry with the
 * transaction. FixedRecordNumInsertHistory appends a record under the next ID, removing the
 * lowest-ID record first when the count would exceed the configured maximum.
 */
using System.Linq;
using System.Collections.Generic;
using GuardProperty;
using Mana.Dao.PlayerData;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.PlayerData;
using MIDEFEN;
using MIDEFEN.Repository;

namespace Mana.Repository.PlayerData
{
	public class UserArenaChallengeHistoryRepository : PlayerDaoRepositoryBase<UserArenaChallengeHistoryData, UserArenaChallengeHistoryDataEntry, UserArenaChallengeHistoryModel>
	{
		public UserArenaChallengeHistoryRepository()
		{

		}

		public override UserArenaChallengeHistoryModel CreateById(uint id)
		{
			// ID 0 is treated as no record and returns null.
			if (id == 0)
			{
				return null;
			}
			UserArenaChallengeHistoryDataEntry daoEntry = GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return _CreateByEntry(daoEntry);
		}

		public override List<UserArenaChallengeHistoryModel> CreateAll()
		{
			return GetAllEntries().
			Select(delegate (UserArenaChallengeHistoryDataEntry entry){
				return _CreateByEntry(entry);
			}).ToList();
		}

		private UserArenaChallengeHistoryModel _CreateByEntry(UserArenaChallengeHistoryDataEntry daoEntry)
		{
			// Each guarded card ID is unwrapped through Value into a plain uint array.
			UserArenaChallengeHistoryModel model = new UserArenaChallengeHistoryModel(daoEntry.ID, daoEntry.WinCount, daoEntry.LoseCount, daoEntry.GuardianId, daoEntry.CardIds.Select(cardId => (uint)cardId.Value).ToArray());
			return model;
		}

		public override void Store(UserArenaChallengeHistoryModel model, IStorableDaoTransaction tx)
		{
			// The model's ID is only used to find an existing entry; this method does not write it
			// to the entry.
			UserArenaChallengeHistoryDataEntry userArenaChallengeHistoryDataEntry = GetEntryOrInsert(model.ID);
			userArenaChallengeHistoryDataEntry.WinCount.Value = model.WinCount;
			userArenaChallengeHistoryDataEntry.LoseCount.Value = model.LoseCount;
			userArenaChallengeHistoryDataEntry.GuardianId.Value = model.GuardianId;
			// The whole card ID array is replaced with newly wrapped values.
			userArenaChallengeHistoryDataEntry.CardIds = model.CardIds.Select(cardId => new GuardUint(cardId)).ToArray();
			tx.Register(userArenaChallengeHistoryDataEntry);
		}

		public void FixedRecordNumInsertHistory(UserArenaChallengeModel userArenaChallengeModel, IStorableDaoTransaction tx)
		{
			var list = CreateAll();
			// The first record gets ID 1, since CreateById treats ID 0 as invalid.
			uint newId = 1;
			if (list.Count > 0)
			{
				// 固定数のレコードをINSERTする機構
				uint minId = list.Min(model => model.ID);
				uint maxId = list.Max(model => model.ID);
				// With IDs 3 to 7 and a maximum of 5: count+1 = 6 > 5, so ID 3 is removed and the
				// new record gets 8. IDs therefore only grow.
				newId = maxId + 1;
				// Only one record is removed per call, so a history already above the maximum
				// stays at its size rather than shrinking.
				if (list.Count + 1 > Config.Arena.MAX_CHALLENGE_HISTORY_NUM)
				{
					UserArenaChallengeHistoryDataEntry entry = GetEntry(minId);
					RemoveEntry(entry);
					// The removed entry is registered so the transaction records the deletion.
					tx.Register(entry);
				}
			}

			UserArenaChallengeHistoryModel historyModel = new UserArenaChallengeHistoryModel(newId, userArenaChallengeModel.WinCount, userArenaChallengeModel.LoseCount, userArenaChallengeModel.GuardianId, userArenaChallengeModel.CardIds);
			Store(historyModel, tx);
		}
	}
}
