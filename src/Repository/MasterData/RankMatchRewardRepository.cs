/*
 * Turns reward master rows into reward models and picks the reward for a given rank match, rank
 * and ranking position. Each row carries an order band from MinOrder to MaxOrder plus six item
 * type, count and ID triples, which _CreateByEntry copies as they are.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using static Mana.Model.Config;
using Mana.Model;

namespace Mana.Repository.MasterData
{
	public class RankMatchRewardRepository : MasterDaoRepositoryBase<RankMatchRewardMaster, RankMatchRewardMasterEntry, RankMatchRewardModel>
	{
		public RankMatchRewardRepository()
		{
		}

		public override RankMatchRewardModel CreateById(uint id)
		{
			if (id == 0)
			{
				return null;
			}

			RankMatchRewardMasterEntry daoEntry = this.GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return this._CreateByEntry(daoEntry);
		}

		public override List<RankMatchRewardModel> CreateAll()
		{
			return this.GetAllEntries().Select((RankMatchRewardMasterEntry entry) =>
			{
				return this._CreateByEntry(entry);
			}).ToList();
		}

		#region ModelCreate

		private RankMatchRewardModel _CreateByEntry(RankMatchRewardMasterEntry daoEntry)
		{
			RankMatchRewardModel e = new RankMatchRewardModel(
				daoEntry.ID,
				daoEntry.RankMatchId,
				daoEntry.MinOrder,
				daoEntry.MaxOrder,
				daoEntry.RankId,
				daoEntry.CardIdList,
				daoEntry.ItemType1,
				daoEntry.Num1,
				daoEntry.Id1,
				daoEntry.ItemType2,
				daoEntry.Num2,
				daoEntry.Id2,
				daoEntry.ItemType3,
				daoEntry.Num3,
				daoEntry.Id3,
				daoEntry.ItemType4,
				daoEntry.Num4,
				daoEntry.Id4,
				daoEntry.ItemType5,
				daoEntry.Num5,
				daoEntry.Id5,
				daoEntry.ItemType6,
				daoEntry.Num6,
				daoEntry.Id6);
			return e;
		}
		#endregion

		public RankMatchRewardModel CreateByRankMatchIdAndRankAndRankingNum(uint rankMatchId, uint rankId, uint rankingNum)
		{
			// Only S rank rewards depend on the ranking position. For any other rank the position
			// is forced to 0, so only bands that include 0 can match.
			if ( rankId != Config.SRANK_ID ) { rankingNum = 0; }
			RankMatchRewardModel model = this.CreateAll().Find((RankMatchRewardModel entry) =>
			{
				// The first row in master order whose band covers the position wins. For example,
				// position 15 matches an 11–20 row but not a 1–10 row.
				return (entry.RankMatchId == rankMatchId) && (entry.RankId == rankId) && (entry.MinOrder <= rankingNum) && (!(entry.MaxOrder < rankingNum)) ;
			});

			// Fall back to the reward with the highest minimum order.
			if ( rankId == Config.SRANK_ID && model == null)
			{
				// OrderBy is stable, so among rows tied on MinOrder the last one in master order
				// is taken. If this match and rank have no row at all, the result stays null.
				// CreateAll rebuilds every model on each call.
				model = CreateAll().Where((entry) => {
					return rankId == entry.RankId && rankMatchId == entry.RankMatchId;
				}).OrderBy((entry) => {
					return entry.MinOrder;
				}).LastOrDefault();
			}
			return model;
		}
	}
}
