/*
 * Builds DeckRecipeModel objects by joining each deck recipe master entry with the deck recipe
 * text master entry of the same ID from an IDefaultMasterContext. CreateById asserts the master
 * entry exists, fetches the optional text entry and passes both to _CreateByEntry, which copies
 * the fields into the model. CreateAll runs every master ID through CreateById. CreateUsableAll
 * filters that full list down to recipes whose model reports IsOpened. When a text entry is
 * missing, an empty one takes its place, and in debug builds its text properties are filled with a
 * placeholder.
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
    public class DeckRecipeRepository : MasterDaoRepositoryBase<DeckRecipeMaster, DeckRecipeMasterEntry, DeckRecipeModel>
    {
        /// <summary>
        /// Null after the parameterless constructor; every lookup below reads through it, so use
        /// GetRepository or the one-argument constructor.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public DeckRecipeRepository()
        {
        }

        public DeckRecipeRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static DeckRecipeRepository GetRepository()
        {
            return new DeckRecipeRepository(MasterContextMap.Default);
        }

        public override DeckRecipeModel CreateById( uint id )
        {
            // ID 0 stands for no recipe and returns null before any lookup.
            if(id == 0)
            {
                return null;
            }

            DeckRecipeMasterEntry daoEntry = _masterContext.DeckRecipeMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"DeckRecipeのID:" + id.ToString() + "がnullです");

            // May be null when the text master has no row for this ID.
            DeckRecipeTextMasterEntry textDaoEntry = _masterContext.DeckRecipeTextMaster.GetEntry(id);

            DeckRecipeModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<DeckRecipeModel> CreateAll()
        {
            IList<DeckRecipeMasterEntry> daoEntries = _masterContext.DeckRecipeMaster.GetAllEntries();
            List<DeckRecipeModel> models = new List<DeckRecipeModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // Goes through CreateById, so an entry whose ID is 0 would put null in the list.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private DeckRecipeModel _CreateByEntry(DeckRecipeMasterEntry daoEntry, DeckRecipeTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new DeckRecipeTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // In debug builds, all public properties except ID and IDAsString receive a
                    // message containing daoEntry.ID, so a missing text row is easy to spot.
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
            // The master entry supplies the card list, alliance, guardian, featured card, three
            // label IDs, user type and open and close times; the text entry supplies name, title,
            // description and URL.
            DeckRecipeModel model = new DeckRecipeModel(
                  daoEntry.ID,
                  daoEntry.CardStatusIds,
                  daoEntry.AllianceId,
                  daoEntry.GuardianId,
                  daoEntry.FeaturedCardId,
                  daoEntry.LabelId1,
                  daoEntry.LabelId2,
                  daoEntry.LabelId3,
                  daoEntry.UserType,
                  daoEntry.OpenedAt,
                  daoEntry.ClosedAt,
                  textDaoEntry.Name,
                  textDaoEntry.Title,
                  textDaoEntry.Description,
                  textDaoEntry.Url
            );
            return model;
        }

        /// <summary>
        /// 今使えるデッキレシピの一覧を返す
        /// </summary>
        /// <returns>今使えるデッキレシピの一覧</returns>
        public List<DeckRecipeModel> CreateUsableAll()
        {
            // Builds every model first and then filters, so the cost grows with the size of the
            // whole master, not with the number of usable recipes.
            return CreateAll()
                .Where(deckRecipeModel => deckRecipeModel.IsOpened)
                .ToList();
        }
    }
}
