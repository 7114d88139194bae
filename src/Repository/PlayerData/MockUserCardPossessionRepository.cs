/*
 * In-memory test version of the card-possession repository. It reads and writes the mock base's
 * dictionary of entries, each holding a card ID and a count. CreateByCardId scans for an entry
 * with the given card. Store writes a model back, creating an entry when needed and moving it to
 * the model's ID; the transaction argument is not used.
 */
using System.Linq;
using System.Collections.Generic;
using GuardProperty;
using Mana.Dao.PlayerData;
using Mana.Model.Battle;
using Mana.Model.PlayerData;
using Mana.Model.MasterData;
using Mana.Model.Deck;
using MIDEFEN;
using MIDEFEN.Repository;

namespace Mana.Repository.PlayerData
{
	public class MockUserCardPossessionRepository : MockPlayerDaoRepositoryBase<UserCardPossessionData, UserCardPossessionDataEntry, UserCardPossessionModel>, IUserCardPossessionRepository
	{
		public MockUserCardPossessionRepository()
		{
		}

		public UserCardPossessionModel CreateById(uint id)
		{
			if (_cachedDaoEntry.ContainsKey(id))
			{
				UserCardPossessionDataEntry daoEntry = _cachedDaoEntry[id];
				return new UserCardPossessionModel(daoEntry.ID, daoEntry.CardId, daoEntry.Num);
			}
			return null;
		}

		public UserCardPossessionModel CreateByCardId(uint cardId)
		{
			var entries = GetAllEntries();
			for (int i = 0; i < entries.Count; i++)
			{
				// Entries come in dictionary order, so if several share a card, the first one met
				// is returned.
				if (entries[i].CardId == cardId)
				{
					return CreateById(entries[i].ID);
				}
			}
			return null;
		}

		public List<UserCardPossessionModel> CreateAll()
		{
			return GetAllEntries().
			Select(delegate (UserCardPossessionDataEntry entry){
				return _CreateByEntry(entry);
			}).ToList();
		}

		public UserCardPossession CreateUserCardPossession()
		{
			return new UserCardPossession(CreateAll());
		}

		public void Store(UserCardPossessionModel userCardPossessionModel, IStorableDaoTransaction tx)
		{
			var userCardPossessionDataEntry = GetEntryOrInsert(userCardPossessionModel.ID);
			// A missing model ID makes GetEntryOrInsert create the entry under max+1. With keys
			// {1, 2} and model ID 10, the entry is created as 3, renamed to 10, dropped from key 3
			// and stored under 10.
			var generatedEntryId = userCardPossessionDataEntry.ID;
			userCardPossessionDataEntry.ID = userCardPossessionModel.ID;
			userCardPossessionDataEntry.CardId.Value = userCardPossessionModel.CardId;
			userCardPossessionDataEntry.Num.Value = userCardPossessionModel.Num;
			// The entry is removed from under its generated ID, so the cache holds it under one key.
			if (generatedEntryId != userCardPossessionDataEntry.ID)
			{
				_cachedDaoEntry.Remove(generatedEntryId);
			}
			_cachedDaoEntry[userCardPossessionDataEntry.ID] = (UserCardPossessionDataEntry)userCardPossessionDataEntry;
		}

		private UserCardPossessionModel _CreateByEntry(UserCardPossessionDataEntry daoEntry)
		{
			UserCardPossessionModel model = new UserCardPossessionModel(daoEntry.ID, daoEntry.CardId, daoEntry.Num);
			return model;
		}

	}
}
