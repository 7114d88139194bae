/*
 * Builds TitleModel objects for a mock repository from a title row and its same-ID text row. The
 * master row supplies the ID and initial unlock flag, and the text row supplies the name.
 * PutFixtures must load both tables before models are created.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockTitleRepository : MockMasterDaoRepositoryBase<TitleMaster, TitleMasterEntry, TitleModel>
   {
       #region fields

       /// <summary>
       /// Title text rows keyed by title ID, filled only through PutFixtures.
       /// </summary>
       private Dictionary<uint, TitleTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, TitleTextMasterEntry>();

       #endregion

       #region constructor

       public MockTitleRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "TitleMaster" becomes "TitleTextMaster".
            this._LoadText<TitleTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override TitleModel CreateById(uint id)
       {
            // ID 0 returns null without reading either cache.
            if (id == 0) {
                return null;
            }

            TitleMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // Throws KeyNotFoundException if no title text row was loaded for this ID.
            TitleTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            TitleModel model = new TitleModel(
                entry.ID, 
                entry.IsInitialUnlocked, 
                textEntry.Name
            );
            
            return model;
       }

       public override List<TitleModel> CreateAll()
       {
            // Gives one element per entry, in order, with null for an entry whose ID is 0.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
