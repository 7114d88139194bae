/*
 * Maps the player's rank-match record to UserRankMatchModel and back, including the opponent user
 * IDs. The entry stores these as GuardUint values and the model as plain uint values. Store copies
 * every field onto the entry found or inserted for the model's ID and registers it with the
 * caller's transaction. Lookups by ID 0, or by an ID with no entry, return null.
 */
using GuardProperty;
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
	public class UserRankMatchRepository : PlayerDaoRepositoryBase<UserRankMatchData, UserRankMatchDataEntry, UserRankMatchModel>
	{

	    public override UserRankMatchModel CreateById(uint id)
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

	    public override List<UserRankMatchModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserRankMatchModel _CreateByEntry(UserRankMatchDataEntry daoEntry)
		{
			// A null opponent list on the entry becomes an empty array, so the model never holds
			// null there; each GuardUint is unwrapped through .Value.
			var modelEntry = new UserRankMatchModel(
				id: daoEntry.ID,
				rankMatchId: daoEntry.RankMatchId,
			    startNum: daoEntry.StartNum,
			    maxStarNum: daoEntry.MaxStarNum,

			    rank: daoEntry.Rank,
			    maxRank: daoEntry.MaxRank,
			    rate: daoEntry.Rate,
			    maxRate: daoEntry.MaxRate,
			    continuousWinNum: daoEntry.ContinuousWinNum,
			    winNum: daoEntry.WinNum,
			    loseNum: daoEntry.LoseNum,
			    point: daoEntry.Point,
			    state: daoEntry.State,

			    finalRankOrder: daoEntry.FinalRankOrder,
			    sRankMaxRankingOrder: daoEntry.SRankMaxRankingOrder,

			    opponentUserIds: daoEntry.OpponentUserIds != null ?
			        daoEntry.OpponentUserIds.Select(opponentUserId => opponentUserId.Value).ToArray() : new uint[0]
			);
			return modelEntry;
		}

		public override void Store(UserRankMatchModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.RankMatchId.Value = model.RankMatchId;

			entry.StartNum.Value = model.StartNum;
            entry.MaxStarNum.Value = model.MaxStarNum;

			entry.Rank.Value = model.Rank;
			entry.MaxRank.Value = model.MaxRank;
			entry.Rate.Value = model.Rate;
			entry.MaxRate.Value = model.MaxRate;
			entry.ContinuousWinNum.Value = model.ContinuousWinNum;
            entry.WinNum.Value = model.WinNum;
		    entry.LoseNum.Value = model.LoseNum;
			entry.Point.Value = model.Point;
			entry.State.Value = model.State;

		    entry.FinalRankOrder.Value = model.FinalRankOrder;
			entry.SRankMaxRankingOrder.Value = model.SRankMaxRankingOrder;
			// Replaces the stored array with a new GuardUint wrapper for each model ID, in the
			// same order, rather than editing elements in place.
			entry.OpponentUserIds = model.OpponentUserIds.Select(opponentUserId => new GuardUint(opponentUserId)).ToArray();

			tx.Register(entry);
		}
	}
}
