/*
 * Builds EventLeagueModel objects from fixture data held in memory by joining each main-table row
 * with the text-table row that has the same ID. PutFixtures fills both the base cache and
 * _cachedTextDaoEntry. It must run before CreateById or CreateAll, because those only read the
 * caches.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockEventLeagueRepository:MockMasterDaoRepositoryBase<EventLeagueMaster, EventLeagueMasterEntry, EventLeagueModel>
    {
        private Dictionary<uint, EventLeagueTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, EventLeagueTextMasterEntry>();
        public MockEventLeagueRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name is derived from the main one: for example, "EventLeagueMaster"
            // becomes "EventLeagueTextMaster". Replace swaps every occurrence of "Master", not
            // just the first.
            this._LoadText<EventLeagueTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override EventLeagueModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // _cachedTextDaoEntry is a Dictionary, so an ID with no text row throws
            // KeyNotFoundException here.
            var _textEntry = _cachedTextDaoEntry[id];
            var _result = new EventLeagueModel(_entry.ID,_entry.EventID,_entry.UniqueKey,_entry.StartTime,_entry.EndTime,_entry.NewsId,_entry.RequireRankIDs,_textEntry.LeagueName,_textEntry.Description,_textEntry.Rule);
            return _result;
        }

        public override List<EventLeagueModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
