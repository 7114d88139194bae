using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds arena miscellaneous-setting models from cached rows, each a type plus five values.
    /// CreateById copies one row; CreateAll maps every entry through it.
    /// </summary>
    public class MockArenaVariousRepository : MockMasterDaoRepositoryBase<Dao.MasterData.ArenaVariousMaster, Dao.MasterData.ArenaVariousMasterEntry, Model.MasterData.ArenaVariousModel>
    {
        public override Model.MasterData.ArenaVariousModel CreateById(uint id)
        {
            // An ID of 0 returns null before any lookup.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.ArenaVariousModel(dao.ID, dao.Type, dao.Value1, dao.Value2, dao.Value3, dao.Value4, dao.Value5);
        }

        public override List<Model.MasterData.ArenaVariousModel> CreateAll()
        {
            // The list has one item per entry, each created fresh by CreateById.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
