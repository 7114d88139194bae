/*
 * Maps stored time-limited sale records, each holding a gacha hall ID and a close time, to
 * UserTimeLimitedSaleGachaModel and back. Lookups go by entry ID through CreateById or by hall
 * through CreateByGachaHallId. Store finds or inserts the entry for the model's ID, copies both
 * values and registers it with the caller's transaction.
 */
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Model.Gacha;

namespace Mana.Repository.PlayerData
{
	public class UserTimeLimitedSaleGachaRepository : PlayerDaoRepositoryBase<UserTimeLimitedSaleGachaData, UserTimeLimitedSaleGachaDataEntry, UserTimeLimitedSaleGachaModel>
	{

	    public override UserTimeLimitedSaleGachaModel CreateById(uint id)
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

	    public override List<UserTimeLimitedSaleGachaModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserTimeLimitedSaleGachaModel _CreateByEntry(UserTimeLimitedSaleGachaDataEntry daoEntry)
		{
			var modelEntry = new UserTimeLimitedSaleGachaModel(
				id: daoEntry.ID,
				gachaHallId: daoEntry.GachaHallId,
				timeLimitedSaleCloseTime: daoEntry.TimeLimitedSaleCloseTime
			);
			return modelEntry;
		}

		public override void Store(UserTimeLimitedSaleGachaModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.GachaHallId.Value = model.GachaHallId;
			entry.TimeLimitedSaleCloseTime.Value = model.TimeLimitedSaleCloseTime;
			tx.Register(entry);
		}

		public UserTimeLimitedSaleGachaModel CreateByGachaHallId(uint gachaHallId)
		{
		    // Hall ID 0 returns null without searching. Otherwise the first entry with that hall
		    // ID is used, and null is returned when none matches.
		    if (gachaHallId == 0)
		    {
		        return null;
		    }
		    var daoEntry = GetFirstMatchedEntry(entry => entry.GachaHallId == gachaHallId);
		    if (daoEntry == null)
		    {
		        return null;
		    }
		    return _CreateByEntry(daoEntry);
		}
	}
}
