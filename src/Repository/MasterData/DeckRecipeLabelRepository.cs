/*
 * Builds DeckRecipeLabelModel objects by pairing each deck recipe label master entry with the text
 * master entry that has the same ID, using an IDefaultMasterContext. CreateAll takes every master
 * entry and passes its ID to CreateById. CreateById asserts the master entry exists, looks up its
 * text entry and hands both to _CreateByEntry. A missing text entry does not stop the build: an
 * empty entry takes its place, and in debug builds that entry is filled with a message naming the
 * ID.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;

namespace Mana.Repository.MasterData
{
    public class DeckRecipeLabelRepository : MasterDaoRepositoryBase<DeckRecipeLabelMaster, DeckRecipeLabelMasterEntry, DeckRecipeLabelModel>
    {
        /// <summary>
        /// Only the one-argument constructor sets this; after the parameterless constructor it
        /// stays null, so CreateById and CreateAll need an instance from GetRepository or the other
        /// constructor.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public DeckRecipeLabelRepository()
        {
        }

        public DeckRecipeLabelRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static DeckRecipeLabelRepository GetRepository()
        {
            return new DeckRecipeLabelRepository(MasterContextMap.Default);
        }

        public override DeckRecipeLabelModel CreateById( uint id )
        {
            // ID 0 means no label, so the method returns null without touching the master context.
            if(id == 0)
            {
                return null;
            }

            DeckRecipeLabelMasterEntry daoEntry = _masterContext.DeckRecipeLabelMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"DeckRecipeLabelのID:" + id.ToString() + "がnullです");

            // The text entry shares the master entry's ID and may be absent; _CreateByEntry
            // handles a null here.
            DeckRecipeLabelTextMasterEntry textDaoEntry = _masterContext.DeckRecipeLabelTextMaster.GetEntry(id);

            DeckRecipeLabelModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<DeckRecipeLabelModel> CreateAll()
        {
            IList<DeckRecipeLabelMasterEntry> daoEntries = _masterContext.DeckRecipeLabelMaster.GetAllEntries();
            List<DeckRecipeLabelModel> models = new List<DeckRecipeLabelModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // Each entry is fetched again by its ID through CreateById, so an entry with ID 0
                // would add null to the list.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private DeckRecipeLabelModel _CreateByEntry(DeckRecipeLabelMasterEntry daoEntry, DeckRecipeLabelTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new DeckRecipeLabelTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // Reflection sets every public property except ID and IDAsString to a message
                    // holding the master ID (for entry 7 it starts "ID:7"), so the missing text is
                    // visible on screen; non-debug builds keep the defaults.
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
            DeckRecipeLabelModel model = new DeckRecipeLabelModel(
                  daoEntry.ID,
                  textDaoEntry.Name
            );
            return model;
        }
    }
}
