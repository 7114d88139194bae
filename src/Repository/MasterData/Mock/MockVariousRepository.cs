/*
 * Builds VariousModel key/value objects for a mock repository straight from the master rows the
 * base class caches. There is no text table, so ID, key and value all come from one row.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockVariousRepository : MockMasterDaoRepositoryBase<VariousMaster, VariousMasterEntry, VariousModel>
   {
       #region constructor

       public MockVariousRepository()
       {
       }

       #endregion

       #region implementation

       public override VariousModel CreateById(uint id)
       {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            VariousMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            
            VariousModel model = new VariousModel(
                entry.ID, 
                entry.Key, 
                entry.Value
            );
            
            return model;
       }

       public override List<VariousModel> CreateAll()
       {
            // Gives one element per entry, in order. An entry whose ID is 0 gives null.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
