/*
 * Builds RankMatchRewardIdDesignModel objects from cached master entries. Each model carries the
 * three frame and button type values of one entry. CreateById handles a single id, and CreateAll
 * runs every entry from GetAllEntries through it.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.MasterData;
using Mana.Dao.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockRankMatchRewardIdDesignRepository : MockMasterDaoRepositoryBase<RankMatchRewardIdDesignMaster, RankMatchRewardIdDesignMasterEntry, RankMatchRewardIdDesignModel>
    {
        /// <summary>
        /// Returns null for id 0 and when the cache yields null.
        /// </summary>
        public override RankMatchRewardIdDesignModel CreateById(uint id)
        {
            if (id == 0)
            {
                return null;
            }
            RankMatchRewardIdDesignMasterEntry entry = _cachedDaoEntry[id];
            if (entry == null)
            {
                return null;
            }
            var model = new RankMatchRewardIdDesignModel(entry.ID, entry.ColosseumSceneRankMatchButtonType, entry.BattleSceneGardianFrameType, entry.BattleSceneVsFrameType);
            return model;
        }

        /// <summary>
        /// One element per entry in GetAllEntries order; an entry with ID 0 becomes null.
        /// </summary>
        public override List<RankMatchRewardIdDesignModel> CreateAll()
        {
            return GetAllEntries()
                .Select(entry => CreateById(entry.ID))
                .ToList();
        }
    }
}
