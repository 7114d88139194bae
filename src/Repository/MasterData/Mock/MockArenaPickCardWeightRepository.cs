/*
 * Builds arena pick card-weight models, each holding an ID and a weight, from the base class's
 * cached rows. CreateAll maps every entry through CreateById.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockArenaPickCardWeightRepository : MockMasterDaoRepositoryBase<Dao.MasterData.ArenaPickCardWeightMaster, Dao.MasterData.ArenaPickCardWeightMasterEntry, Model.MasterData.ArenaPickCardWeightModel>
    {
        public override Model.MasterData.ArenaPickCardWeightModel CreateById(uint id)
        {
            // ID 0 stands for no row, so null comes back before any cache lookup.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.ArenaPickCardWeightModel(dao.ID, dao.Weight);
        }

        public override List<Model.MasterData.ArenaPickCardWeightModel> CreateAll()
        {
            // One model per entry, built through CreateById; an entry whose ID is 0 ends up as a
            // null item in the list.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
