/*
 * Maps cached InitTitleMaster rows to InitTitleModel objects, each holding only the row ID and a
 * title ID.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInitTitleRepository:MockMasterDaoRepositoryBase<InitTitleMaster, InitTitleMasterEntry, InitTitleModel>
    {
        public MockInitTitleRepository():base(){}
        public override InitTitleModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _result = new InitTitleModel(_entry.ID,_entry.TitleId);
            return _result;
        }

        public override List<InitTitleModel> CreateAll()
        {
            // Builds one model per entry, in GetAllEntries order, by reusing CreateById, so an
            // entry with ID 0 becomes a null element.
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
