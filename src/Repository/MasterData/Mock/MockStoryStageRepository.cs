/*
 * Creates StoryStageModel objects for a mock repository by pairing each stage row cached by the
 * base class with the stage text row of the same ID. PutFixtures loads the stage table through the
 * base, then the text table whose name is the stage table name with "TextMaster" in place of
 * "Master". CreateById joins the two rows into one model, and CreateAll repeats that for each
 * cached entry, so both tables must be put first.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockStoryStageRepository : MockMasterDaoRepositoryBase<StoryStageMaster, StoryStageMasterEntry, StoryStageModel>
   {
       #region fields

       /// <summary>
       /// Stage text rows keyed by stage ID, filled only through PutFixtures.
       /// </summary>
       private Dictionary<uint, StoryStageTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, StoryStageTextMasterEntry>();

       #endregion

       #region constructor

       public MockStoryStageRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "StoryStageMaster" becomes "StoryStageTextMaster".
            this._LoadText<StoryStageTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override StoryStageModel CreateById(uint id)
       {
            // ID 0 stands for no stage and returns null.
            if (id == 0) {
                return null;
            }

            StoryStageMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // A stage ID with no loaded text row makes this lookup throw KeyNotFoundException.
            StoryStageTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            // Gameplay and reward fields come from the master row and the six strings at the end
            // come from the text row. The reward counts and reward item IDs pass through explicit
            // int and uint casts.
            StoryStageModel model = new StoryStageModel(
                entry.ID, 
                entry.WorldId, 
                entry.StageType, 
                entry.CpuBattleId, 
                entry.StageTypeDescription, 
                entry.DisplayOrder, 
                entry.LockConditionStageIds, 
                entry.RewardType1, 
                (int)entry.RewardNum1, 
                (uint)entry.RewardItemId1, 
                entry.RewardType2, 
                (int)entry.RewardNum2, 
                (uint)entry.RewardItemId2, 
                entry.WinCharacterId, 
                entry.LoseCharacterId, 
                entry.InfoImageId, 
                entry.StartDate, 
                entry.EndDate, 
                textEntry.Name, 
                textEntry.Description, 
                textEntry.WinText, 
                textEntry.LoseText, 
                textEntry.InfoTitle, 
                textEntry.InfoDescription
            );
            
            return model;
       }

       public override List<StoryStageModel> CreateAll()
       {
            // Gives one model per cached entry, in GetAllEntries order, with null where an entry's
            // ID is 0.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
