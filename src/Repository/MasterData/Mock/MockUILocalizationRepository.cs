/*
 * Builds UILocalizationModel objects for a mock repository. The ID comes from the master row,
 * while both the key and its value come from the text row of the same ID. PutFixtures loads the
 * master table through the base and then the text table, so it must run before CreateById or
 * CreateAll.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockUILocalizationRepository : MockMasterDaoRepositoryBase<UILocalizationMaster, UILocalizationMasterEntry, UILocalizationModel>
   {
       #region fields

       /// <summary>
       /// Localization text rows keyed by ID, filled only through PutFixtures.
       /// </summary>
       private Dictionary<uint, UILocalizationTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, UILocalizationTextMasterEntry>();

       #endregion

       #region constructor

       public MockUILocalizationRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "UILocalizationMaster" becomes "UILocalizationTextMaster".
            this._LoadText<UILocalizationTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override UILocalizationModel CreateById(uint id)
       {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            UILocalizationMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // Throws KeyNotFoundException if this ID has no text row, even though the master row
            // exists.
            UILocalizationTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            UILocalizationModel model = new UILocalizationModel(
                entry.ID, 
                textEntry.Key, 
                textEntry.Value
            );
            
            return model;
       }

       public override List<UILocalizationModel> CreateAll()
       {
            // Gives one element per cached entry, in order, with null for an ID of 0.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
