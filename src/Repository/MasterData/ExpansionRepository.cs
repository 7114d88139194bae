/*
 * Builds ExpansionModel objects from the expansion master and its text master, joined by ID
 * through an IDefaultMasterContext. CreateById asserts the master entry exists, fetches the
 * optional text entry and passes both to _CreateByEntry. CreateAll sends every master ID through
 * CreateById. CreateReleasedAll then keeps only models that report IsReleased. Missing text is
 * replaced with an empty entry, which debug builds fill with a placeholder naming the ID.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData
{
    public class ExpansionRepository : MasterDaoRepositoryBase<ExpansionMaster, ExpansionMasterEntry, ExpansionModel>
    {
        /// <summary>
        /// Left null by the parameterless constructor; lookups need GetRepository or the
        /// one-argument constructor.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public ExpansionRepository()
        {
        }

        public ExpansionRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static ExpansionRepository GetRepository()
        {
            return new ExpansionRepository(MasterContextMap.Default);
        }

        public override ExpansionModel CreateById( uint id )
        {
            // ID 0 returns null without a lookup.
            if(id == 0)
            {
                return null;
            }

            ExpansionMasterEntry daoEntry = _masterContext.ExpansionMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"ExpansionのID:" + id.ToString() + "がnullです");

            // Null when no text row has this ID.
            ExpansionTextMasterEntry textDaoEntry = _masterContext.ExpansionTextMaster.GetEntry(id);

            ExpansionModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<ExpansionModel> CreateAll()
        {
            IList<ExpansionMasterEntry> daoEntries = _masterContext.ExpansionMaster.GetAllEntries();
            List<ExpansionModel> models = new List<ExpansionModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // An entry whose ID is 0 would add null to the list.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private ExpansionModel _CreateByEntry(ExpansionMasterEntry daoEntry, ExpansionTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new ExpansionTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // Debug builds write a message containing daoEntry.ID into every public
                    // property except ID and IDAsString.
                    var fields = textDaoEntry.GetType().GetProperties();

                    foreach (var f in fields)
                    {
                        if(f.Name == "ID")
                        {
                            continue;
                        }
                        if(f.Name == "IDAsString")
                        {
                            continue;
                        }
                        f.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }
            // DisplayOrder is explicitly cast to int for the model; the name is the only field
            // taken from the text entry.
            ExpansionModel model = new ExpansionModel(
                  daoEntry.ID,
                  (int)daoEntry.DisplayOrder,
                  daoEntry.ReleaseDate,
                  textDaoEntry.Name
            );
            return model;
        }
        
        /// <summary>
        /// 発売済み拡張パック一覧を取得する。
        /// </summary>
        /// <returns>発売済み拡張パック一覧</returns>
        public List<ExpansionModel> CreateReleasedAll()
        {
            // Builds all expansions and then filters on IsReleased, so the result keeps the order
            // of the master entries.
            return CreateAll()
                .Where(ExpansionModel => ExpansionModel.IsReleased)
                .ToList();
        }
    }
}
