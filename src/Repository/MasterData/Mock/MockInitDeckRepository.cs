/*
 * Builds InitDeckModel objects from the main row's card list, alliance ID and guardian ID, plus
 * the deck name from the text row with the same ID. PutFixtures must load both caches before
 * CreateById or CreateAll is called.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInitDeckRepository:MockMasterDaoRepositoryBase<InitDeckMaster, InitDeckMasterEntry, InitDeckModel>
    {
        private Dictionary<uint, InitDeckTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, InitDeckTextMasterEntry>();
        public MockInitDeckRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            this._LoadText<InitDeckTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override InitDeckModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _textEntry = _cachedTextDaoEntry[id];
            // The card list is turned into a new array of each element's Value in the same order;
            // for example, three card entries yield a three-element array.
            var _result = new InitDeckModel(_entry.ID,_entry.CardIds.Select((cardId)=>{return cardId.Value;}).ToArray(),(uint)_entry.AllianceId,(uint)_entry.GuardianId,_textEntry.Name);
            return _result;
        }

        public override List<InitDeckModel> CreateAll()
        {
            // Returns one model per entry, in GetAllEntries order.
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
