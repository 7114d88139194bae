/*
 * Builds GachaHallModel objects by joining each gacha hall master entry with the text master entry
 * of the same ID from an IDefaultMasterContext. CreateById asserts the master entry exists, looks
 * up the optional text and passes both to _CreateByEntry. CreateAll runs every master ID through
 * CreateById. When text is missing, an empty entry takes its place, and debug builds fill it with
 * a placeholder naming the ID.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;

namespace Mana.Repository.MasterData
{
    public class GachaHallRepository : MasterDaoRepositoryBase<GachaHallMaster, GachaHallMasterEntry, GachaHallModel>
    {
        /// <summary>
        /// Null after the parameterless constructor; lookups need an instance from GetRepository or
        /// the one-argument constructor.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public GachaHallRepository()
        {
        }

        public GachaHallRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static GachaHallRepository GetRepository()
        {
            return new GachaHallRepository(MasterContextMap.Default);
        }

        public override GachaHallModel CreateById( uint id )
        {
            // ID 0 stands for no hall and returns null before any lookup.
            if(id == 0)
            {
                return null;
            }

            GachaHallMasterEntry daoEntry = _masterContext.GachaHallMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"GachaHallのID:" + id.ToString() + "がnullです");

            // May be null; _CreateByEntry substitutes an empty entry.
            GachaHallTextMasterEntry textDaoEntry = _masterContext.GachaHallTextMaster.GetEntry(id);

            GachaHallModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<GachaHallModel> CreateAll()
        {
            IList<GachaHallMasterEntry> daoEntries = _masterContext.GachaHallMaster.GetAllEntries();
            List<GachaHallModel> models = new List<GachaHallModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // An entry with ID 0 would add null to the result through CreateById.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private GachaHallModel _CreateByEntry(GachaHallMasterEntry daoEntry, GachaHallTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new GachaHallTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // In debug builds, every public property except ID and IDAsString gets a
                    // message with daoEntry.ID, so missing text is visible on screen.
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
            // Display order, info key, payable resource type and the time-limited sale threshold
            // and span come from the master entry; the hall name, ticket name and gem-only
            // description title and body come from the text entry.
            GachaHallModel model = new GachaHallModel(
                  daoEntry.ID,
                  daoEntry.DispOrder,
                  daoEntry.InfoUniqueKey,
                  daoEntry.PayableResourceType,
                  daoEntry.TimeLimitedSaleRankIdThreshold,
                  daoEntry.TimeLimitedSaleSpan,
                  textDaoEntry.Name,
                  textDaoEntry.TicketName,
                  textDaoEntry.GemOnlyGachaDescriptionTitle,
                  textDaoEntry.GemOnlyGachaDescriptionBody
            );
            return model;
        }
    }
}
