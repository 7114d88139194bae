/*
 * Creates InductionModalModel objects from fixture caches. Condition, placement, modal type,
 * parameter, character, voice and image data come from the main row, and two texts come from the
 * text row with the same ID. PutFixtures fills both caches and must be called before any lookup.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInductionModalRepository:MockMasterDaoRepositoryBase<InductionModalMaster, InductionModalMasterEntry, InductionModalModel>
    {
        private Dictionary<uint, InductionModalTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, InductionModalTextMasterEntry>();
        public MockInductionModalRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // Runs after base.PutFixtures; this Replace maps "InductionModalMaster" to
            // "InductionModalTextMaster".
            this._LoadText<InductionModalTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override InductionModalModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // Throws KeyNotFoundException if the text table lacks this ID.
            var _textEntry = _cachedTextDaoEntry[id];
            var _result = new InductionModalModel(_entry.ID,_entry.ConditionType,_entry.ConditionId,_entry.ShowingPlace,_entry.ModalType,_entry.Param1,_entry.CharacterId,_entry.VoiceName,_entry.DescriptionImageName,_textEntry.Text1,_textEntry.Text2);
            return _result;
        }

        public override List<InductionModalModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
