/*
 * Serves EventMatchModel objects from in-memory fixtures, pairing each main-table row with the
 * text row of the same ID to get its event name and description. Callers load fixtures through
 * PutFixtures first. CreateAll reuses CreateById for each entry, so both share the same lookups
 * and failure cases.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockEventMatchRepository:MockMasterDaoRepositoryBase<EventMatchMaster, EventMatchMasterEntry, EventMatchModel>
    {
        private Dictionary<uint, EventMatchTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, EventMatchTextMasterEntry>();
        public MockEventMatchRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            this._LoadText<EventMatchTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override EventMatchModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // An ID missing from the text dictionary throws KeyNotFoundException here rather than
            // returning null.
            var _textEntry = _cachedTextDaoEntry[id];
            var _result = new EventMatchModel(_entry.ID,_entry.BattleBGID,_entry.LandingBGID,_entry.EnabledBonusStar,_entry.DisableCPUMatch,_entry.EventMatchType,_textEntry.EventName,_textEntry.Description);
            return _result;
        }

        public override List<EventMatchModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
