/*
 * Builds GuardianModel objects by combining a main-table row with the text row of the same ID. The
 * main row supplies alliance, character, skill, display order, the availability flag, and voice
 * names for win, lose, six chats and six auto-chats. The text row supplies the names, descriptions
 * and the matching message texts. PutFixtures loads both caches and must come first.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockGuardianRepository:MockMasterDaoRepositoryBase<GuardianMaster, GuardianMasterEntry, GuardianModel>
    {
        private Dictionary<uint, GuardianTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, GuardianTextMasterEntry>();
        public MockGuardianRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name comes from replacing "Master"; for example, "GuardianMaster"
            // gives "GuardianTextMaster".
            this._LoadText<GuardianTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override GuardianModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _textEntry = _cachedTextDaoEntry[id];
            // Arguments are positional: all main-table values come first, then all text values.
            // Voice names and messages follow the same Win, Lose, Chat1–6, AutoChat1–6 order.
            // Because most of them are strings, moving one argument would still compile but would
            // silently shift values into the wrong parameters.
            var _result = new GuardianModel(_entry.ID,(uint)_entry.AllianceId,(uint)_entry.CharacterId,_entry.DisplayOrder,(bool)_entry.IsPlayerAvailable,(uint)_entry.SkillId,_entry.WinMessageVoiceName,_entry.LoseMessageVoiceName,_entry.Chat1MessageVoiceName,_entry.Chat2MessageVoiceName,_entry.Chat3MessageVoiceName,_entry.Chat4MessageVoiceName,_entry.Chat5MessageVoiceName,_entry.Chat6MessageVoiceName,_entry.AutoChat1MessageVoiceName,_entry.AutoChat2MessageVoiceName,_entry.AutoChat3MessageVoiceName,_entry.AutoChat4MessageVoiceName,_entry.AutoChat5MessageVoiceName,_entry.AutoChat6MessageVoiceName,_textEntry.Name,_textEntry.RubyName,_textEntry.SubName,_textEntry.GuardianPowerName,_textEntry.Description,_textEntry.UnlockedConditionDescription,_textEntry.WinMessage,_textEntry.LoseMessage,_textEntry.Chat1Message,_textEntry.Chat2Message,_textEntry.Chat3Message,_textEntry.Chat4Message,_textEntry.Chat5Message,_textEntry.Chat6Message,_textEntry.AutoChat1Message,_textEntry.AutoChat2Message,_textEntry.AutoChat3Message,_textEntry.AutoChat4Message,_textEntry.AutoChat5Message,_textEntry.AutoChat6Message,_textEntry.AwakeningAbilityDescription);
            return _result;
        }

        public override List<GuardianModel> CreateAll()
        {
            // Every entry from GetAllEntries goes through CreateById, so one missing text row
            // makes the whole call throw.
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
