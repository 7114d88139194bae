using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds currency models from cached rows: name, description and maximum count. CreateAll maps
    /// every entry through CreateById.
    /// </summary>
    public class MockCurrencyRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CurrencyMaster, Dao.MasterData.CurrencyMasterEntry, Model.MasterData.CurrencyModel>
    {
        public override Model.MasterData.CurrencyModel CreateById(uint id)
        {
            // A zero ID returns null before any lookup.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            return new Model.MasterData.CurrencyModel(dao.ID, dao.Name, dao.Description, dao.MaxCount);
        }

        public override List<Model.MasterData.CurrencyModel> CreateAll()
        {
            // An entry with ID 0 becomes a null item here, since CreateById rejects that ID.
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
