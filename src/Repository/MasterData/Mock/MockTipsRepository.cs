/*
 * Builds TipsModel objects for a mock repository, taking the ID and availability flag from the
 * tips row and the title and content from the tips text row with the same ID. PutFixtures loads
 * both tables, so it must run before CreateById or CreateAll.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockTipsRepository : MockMasterDaoRepositoryBase<TipsMaster, TipsMasterEntry, TipsModel>
   {
       #region fields

       /// <summary>
       /// Tips text rows keyed by tips ID, filled only through PutFixtures.
       /// </summary>
       private Dictionary<uint, TipsTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, TipsTextMasterEntry>();

       #endregion

       #region constructor

       public MockTipsRepository()
       {
       }

       #endregion

       #region implementation

       public override void PutFixtures(string tableName)
       {
            base.PutFixtures(tableName);

            // For example, "TipsMaster" becomes "TipsTextMaster".
            this._LoadText<TipsTextMasterEntry>(tableName.Replace("Master", "TextMaster"), this._cachedTextDaoEntry);
       }

       public override TipsModel CreateById(uint id)
       {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            TipsMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            // KeyNotFoundException is thrown here if no text row exists for the ID.
            TipsTextMasterEntry textEntry = this._cachedTextDaoEntry[id];
            
            TipsModel model = new TipsModel(
                entry.ID, 
                entry.IsAvailable, 
                textEntry.TipsTitle, 
                textEntry.TipsContent
            );
            
            return model;
       }

       public override List<TipsModel> CreateAll()
       {
            // Gives one element per cached entry, in order, with null for an ID of 0.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
