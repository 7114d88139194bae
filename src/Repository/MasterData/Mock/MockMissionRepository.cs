/*
 * Builds MissionModel objects by joining a main-table row with the title and description from the
 * text row of the same ID. The main row supplies type, condition type, count, five arguments,
 * reward, child missions, and display and schedule data. PutFixtures loads both caches and has to
 * run first. CreateAll maps every base entry through CreateById.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockMissionRepository:MockMasterDaoRepositoryBase<MissionMaster, MissionMasterEntry, MissionModel>
    {
        private Dictionary<uint, MissionTextMasterEntry> _cachedTextDaoEntry= new Dictionary<uint, MissionTextMasterEntry>();
        public MockMissionRepository():base(){}
        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // Fills the dictionary that CreateById reads by the same ID; "MissionMaster" becomes
            // "MissionTextMaster".
            this._LoadText<MissionTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }
        public override MissionModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _textEntry = _cachedTextDaoEntry[id];
            // Condition arguments 1 to 5 and RewardForeignKey are cast to string, and ConditionNum
            // and RewardNum are cast to int.
            var _result = new MissionModel(_entry.ID,_entry.MissionType,_entry.MissionConditionType,(int)_entry.ConditionNum,(string)_entry.ConditionArg1,(string)_entry.ConditionArg2,(string)_entry.ConditionArg3,(string)_entry.ConditionArg4,(string)_entry.ConditionArg5,_entry.RewardItemType,(string)_entry.RewardForeignKey,(int)_entry.RewardNum,_entry.ChildMissionIds,_entry.DisplayPriority,_entry.ScheduleId,_entry.DisplayOrder,_textEntry.Title,_textEntry.Description);
            return _result;
        }

        public override List<MissionModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
