/*
 * Builds ProductItemSetModel objects from the product item set table and its text table, both read
 * through an injected IDefaultMasterContext. GetRepository wires in MasterContextMap.Default.
 * CreateById asserts the master row exists and tolerates a missing text row by substituting an
 * empty text entry, which debug builds fill with a message naming the ID. CreateAll and
 * CreateValidItemSetList both end in CreateById for each selected row.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;

namespace Mana.Repository.MasterData
{
    public class ProductItemSetRepository : MasterDaoRepositoryBase<ProductItemSetMaster, ProductItemSetMasterEntry, ProductItemSetModel>
    {
		/// <summary>
		/// Source for both the master and text tables. It is set only by the one-argument
		/// constructor.
		/// </summary>
		private IDefaultMasterContext _masterContext;
        #region constructor
        /// <summary>
        /// Leaves _masterContext unset. CreateById and CreateAll read it, so use the other
        /// constructor or GetRepository for those.
        /// </summary>
        public ProductItemSetRepository()
        {
        }

        public ProductItemSetRepository(IDefaultMasterContext masterContext)
        {
            _masterContext = masterContext;
        }

        #endregion

        /// <summary>
        /// Gives a repository backed by the default master context.
        /// </summary>
        public static ProductItemSetRepository GetRepository ()
        {
            return new ProductItemSetRepository(MasterContextMap.Default);
        }

        #region implementation

        public override ProductItemSetModel CreateById(uint id)
        {
            // ID 0 returns null before the context is read.
            if (id == 0)
            {
                return null;
            }

            ProductItemSetMasterEntry entry = this._masterContext.ProductItemSetMaster.GetEntry(id);
            // Checks that the row exists, reporting ErrorCode.IS_NULL with the ID if it does not.
            MANA_ASSERT.IsNotNull(entry, ErrorCode.IS_NULL, "ProductItemSetのID:" + id + "がnullです");
            // The text row may be absent. _CreateByEntry handles a null here.
            ProductItemSetTextMasterEntry textEntry = this._masterContext.ProductItemSetTextMaster.GetEntry(id);

            ProductItemSetModel model = this._CreateByEntry(entry, textEntry);

            return model;
        }

        public override List<ProductItemSetModel> CreateAll()
        {
            // Reads rows from the master context, not from the base class's GetAllEntries.
            IList<ProductItemSetMasterEntry> entries = this._masterContext.ProductItemSetMaster.GetAllEntries();
            List<ProductItemSetModel> resultList = new List<ProductItemSetModel>();
            for (int i = 0; i < entries.Count; i++)
            {
                // Each row is looked up again by ID through CreateById, so the assert and the text
                // fallback apply to every row.
                resultList.Add(this.CreateById(entries[i].ID));
            }
            return resultList;
        }

        #endregion

        #region private methods

        private ProductItemSetModel _CreateByEntry(ProductItemSetMasterEntry daoEntry, ProductItemSetTextMasterEntry textDaoEntry)
        {
            // A missing text row is replaced so the model can still be built with its Name taken
            // from an empty entry.
            if (textDaoEntry == null)
            {
                textDaoEntry = new ProductItemSetTextMasterEntry();
                // Only debug builds mark the placeholder, so missing text is visible on screen
                // there. Release builds keep the default property values.
                if (UnityEngine.Debug.isDebugBuild)
                {
                    System.Reflection.PropertyInfo[] infos = textDaoEntry.GetType().GetProperties();
                    foreach (System.Reflection.PropertyInfo info in infos)
                    {
                        // Skips the ID properties so that only text properties receive the marker.
                        if (info.Name == "ID") continue;
                        if (info.Name == "IDAsString") continue;

                        // Writes the same message, which includes the master row ID, into every
                        // remaining property through reflection.
                        info.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }

            var model = new ProductItemSetModel(
                daoEntry.ID,
                daoEntry.LabelId,
                daoEntry.DispOrder,
                daoEntry.AmountInSet,
                daoEntry.ImageId,
                daoEntry.IsPurchasable,
                daoEntry.IsFirstTimeOnly,
                textDaoEntry.Name
            );

            return model;
        }

        #endregion

        #region public methods
        #endregion

        /// <summary>
        /// Returns models only for rows whose IsPurchasable flag is true, found through the base's
        /// GetAllMatchedEntry and built through CreateById.
        /// </summary>
        public List<ProductItemSetModel> CreateValidItemSetList()
        {
            return this.GetAllMatchedEntry((entry) => entry.IsPurchasable)
                .Select((entry) => this.CreateById(entry.ID))
                .ToList();
        }
    }
}
