/*
 * Produces GachaHallModel objects by merging a main-table row with the text row of the same ID.
 * The main row supplies order, info key, payable resource and time-limited sale settings. The text
 * row supplies the names and gem-only description texts. PutFixtures fills both caches and must
 * run before any models are requested.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockGachaHallRepository:MockMasterDaoRepositoryBase<GachaHallMaster, GachaHallMasterEntry, GachaHallModel>
    {
        private Dictionary<uint, GachaHallTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, GachaHallTextMasterEntry>();
        public MockGachaHallRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // Loads the text table after the base fixtures; a table name such as "GachaHallMaster"
            // becomes "GachaHallTextMaster".
            this._LoadText<GachaHallTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override GachaHallModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // Throws KeyNotFoundException if the text table has no row for this ID.
            var _textEntry = _cachedTextDaoEntry[id];
            var _result = new GachaHallModel(_entry.ID,_entry.DispOrder,_entry.InfoUniqueKey,_entry.PayableResourceType,_entry.TimeLimitedSaleRankIdThreshold,_entry.TimeLimitedSaleSpan,_textEntry.Name,_textEntry.TicketName,_textEntry.GemOnlyGachaDescriptionTitle,_textEntry.GemOnlyGachaDescriptionBody);
            return _result;
        }

        public override List<GachaHallModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
