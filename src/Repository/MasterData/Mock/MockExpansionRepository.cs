/*
 * Supplies ExpansionModel objects from fixture caches. The main table gives the ID, display order
 * and release date, and the text-table row with the same ID gives the name. PutFixtures loads both
 * tables and has to run before any CreateById or CreateAll call.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockExpansionRepository:MockMasterDaoRepositoryBase<ExpansionMaster, ExpansionMasterEntry, ExpansionModel>
    {
        private Dictionary<uint, ExpansionTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, ExpansionTextMasterEntry>();
        public MockExpansionRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            this._LoadText<ExpansionTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override ExpansionModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _textEntry = _cachedTextDaoEntry[id];
            // DisplayOrder is cast to int for the constructor. Name is the only field taken from
            // the text row.
            var _result = new ExpansionModel(_entry.ID,(int)_entry.DisplayOrder,_entry.ReleaseDate,_textEntry.Name);
            return _result;
        }

        public override List<ExpansionModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
