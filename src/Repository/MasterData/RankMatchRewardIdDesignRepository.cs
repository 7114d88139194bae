/*
 * Maps reward ID design master rows into models that carry the ID and three button or frame type
 * values. The rows are read through the base repository's GetEntry and GetAllEntries, and
 * CreateById and CreateAll both go through _CreateByEntry.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
	public class RankMatchRewardIdDesignRepository : MasterDaoRepositoryBase<RankMatchRewardIdDesignMaster, RankMatchRewardIdDesignMasterEntry, RankMatchRewardIdDesignModel>
	{
		public RankMatchRewardIdDesignRepository()
		{
		}

		public override RankMatchRewardIdDesignModel CreateById(uint id)
		{
			// Both ID 0 and an ID with no master row give null, so callers must handle a missing
			// design.
			if (id == 0)
			{
				return null;
			}

			RankMatchRewardIdDesignMasterEntry daoEntry = this.GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return this._CreateByEntry(daoEntry);
		}

		public override List<RankMatchRewardIdDesignModel> CreateAll()
		{
			// The result follows the order in which GetAllEntries returns the rows.
			return this.GetAllEntries().Select((RankMatchRewardIdDesignMasterEntry entry) =>
			{
				return this._CreateByEntry(entry);
			}).ToList();
		}

		#region ModelCreate

		private RankMatchRewardIdDesignModel _CreateByEntry(RankMatchRewardIdDesignMasterEntry daoEntry)
		{
			RankMatchRewardIdDesignModel e = new RankMatchRewardIdDesignModel(
				daoEntry.ID,
				daoEntry.ColosseumSceneRankMatchButtonType,
				daoEntry.BattleSceneGardianFrameType,
				daoEntry.BattleSceneVsFrameType);
			return e;
		}
		#endregion
	}
}
