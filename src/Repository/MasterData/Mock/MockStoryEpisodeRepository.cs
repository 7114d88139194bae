/*
 * Builds StoryEpisodeModel objects for a mock repository by joining each episode row in the base
 * class cache with the text row that has the same ID. PutFixtures loads the episode table through
 * the base, then hands the text table name and this class's text dictionary to _LoadText.
 * CreateById reads from both caches, and CreateAll calls CreateById for every cached entry, so
 * fixtures should be put before any model is created.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockStoryEpisodeRepository : MockMasterDaoRepositoryBase<StoryEpisodeMaster, StoryEpisodeMasterEntry, StoryEpisodeModel>
   {
       #region fields

       /// <summary>
       /// Episode text rows keyed by episode ID. It starts empty and is filled only through
       /// PutFixtures.
       /// </summary>
       private Dictionary<uint, StoryEpisodeTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, StoryEpisodeTextMasterEntry>();

       #endregion

       #region constructor

       public MockStoryEpisodeRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // The text table name comes from the episode table name, so "StoryEpisodeMaster"
            // becomes "StoryEpisodeTextMaster". Replace changes every occurrence of "Master".
            this._LoadText<StoryEpisodeTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override StoryEpisodeModel CreateById(uint id)
       {
            // ID 0 returns null before either cache is read.
            if (id == 0) {
                return null;
            }

            StoryEpisodeMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // The Dictionary indexer throws KeyNotFoundException if no text row was loaded for
            // this ID.
            StoryEpisodeTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            StoryEpisodeModel model = new StoryEpisodeModel(
                entry.ID, 
                entry.ImageId, 
                entry.DisplayOrder, 
                entry.IsEvent, 
                entry.LockConditionEpisodeIds, 
                entry.StartDate, 
                entry.EndDate, 
                textEntry.Name, 
                textEntry.CircleIconText
            );
            
            return model;
       }

       public override List<StoryEpisodeModel> CreateAll()
       {
            // Gives one element per entry, in GetAllEntries order. An entry whose ID is 0 becomes
            // a null element.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
