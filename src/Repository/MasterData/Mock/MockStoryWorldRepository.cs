/*
 * Produces StoryWorldModel objects for a mock repository by combining each world row in the base
 * class cache with the world text row of the same ID. PutFixtures first loads the world table
 * through the base, then loads the text table, named by replacing "Master" with "TextMaster".
 * CreateById and CreateAll read both caches, so they depend on PutFixtures having run.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockStoryWorldRepository : MockMasterDaoRepositoryBase<StoryWorldMaster, StoryWorldMasterEntry, StoryWorldModel>
   {
       #region fields

       /// <summary>
       /// World text rows keyed by world ID, filled only by PutFixtures.
       /// </summary>
       private Dictionary<uint, StoryWorldTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, StoryWorldTextMasterEntry>();

       #endregion

       #region constructor

       public MockStoryWorldRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "StoryWorldMaster" becomes "StoryWorldTextMaster".
            this._LoadText<StoryWorldTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override StoryWorldModel CreateById(uint id)
       {
            // ID 0 means no world and yields null.
            if (id == 0) {
                return null;
            }

            StoryWorldMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // Throws KeyNotFoundException if the text table had no row for this ID.
            StoryWorldTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            StoryWorldModel model = new StoryWorldModel(
                entry.ID, 
                entry.EpisodeId, 
                entry.ImageId, 
                entry.BgmName, 
                entry.DisplayOrder, 
                entry.LockConditionWorldIds, 
                entry.StartDate, 
                entry.EndDate, 
                textEntry.Name, 
                textEntry.SubName, 
                textEntry.RubyName, 
                textEntry.LockConditionDescription
            );
            
            return model;
       }

       public override List<StoryWorldModel> CreateAll()
       {
            // Gives one element per entry, in GetAllEntries order. An ID of 0 yields a null
            // element.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
