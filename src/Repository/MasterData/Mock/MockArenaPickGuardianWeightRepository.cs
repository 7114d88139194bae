/*
 * Builds arena pick guardian-weight models, each an ID plus a weight, from the base class's cached
 * rows. CreateAll maps every entry through CreateById.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockArenaPickGuardianWeightRepository : MockMasterDaoRepositoryBase<Dao.MasterData.ArenaPickGuardianWeightMaster, Dao.MasterData.ArenaPickGuardianWeightMasterEntry, Model.MasterData.ArenaPickGuardianWeightModel>
    {
        public override Model.MasterData.ArenaPickGuardianWeightModel CreateById(uint id)
        {
            // ID 0 means no row and returns null at once, without touching the cache.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.ArenaPickGuardianWeightModel(dao.ID, dao.Weight);
        }

        public override List<Model.MasterData.ArenaPickGuardianWeightModel> CreateAll()
        {
            // A new model is built for every entry on each call; nothing is kept between calls.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
