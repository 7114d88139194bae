/*
 * Builds EventMatchModel objects by joining each event match master entry with the text master
 * entry of the same ID from an IDefaultMasterContext. CreateById handles a single ID: it asserts
 * the master entry exists, fetches the optional text and passes both to _CreateByEntry. CreateAll
 * repeats that for every master entry. Missing text is replaced with an empty entry, which debug
 * builds fill with a placeholder naming the ID.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;

namespace Mana.Repository.MasterData
{
    public class EventMatchRepository : MasterDaoRepositoryBase<EventMatchMaster, EventMatchMasterEntry, EventMatchModel>
    {
        /// <summary>
        /// Null unless the one-argument constructor or GetRepository created this instance, and
        /// every lookup depends on it.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public EventMatchRepository()
        {
        }

        public EventMatchRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static EventMatchRepository GetRepository()
        {
            return new EventMatchRepository(MasterContextMap.Default);
        }

        public override EventMatchModel CreateById( uint id )
        {
            // ID 0 returns null before the context is read.
            if(id == 0)
            {
                return null;
            }

            EventMatchMasterEntry daoEntry = _masterContext.EventMatchMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"EventMatchのID:" + id.ToString() + "がnullです");

            // May be null; _CreateByEntry substitutes an empty entry.
            EventMatchTextMasterEntry textDaoEntry = _masterContext.EventMatchTextMaster.GetEntry(id);

            EventMatchModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<EventMatchModel> CreateAll()
        {
            IList<EventMatchMasterEntry> daoEntries = _masterContext.EventMatchMaster.GetAllEntries();
            List<EventMatchModel> models = new List<EventMatchModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // An entry with ID 0 would add null through CreateById.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private EventMatchModel _CreateByEntry(EventMatchMasterEntry daoEntry, EventMatchTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new EventMatchTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // In debug builds, every public property except ID and IDAsString becomes a
                    // message that includes daoEntry.ID.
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
            // Background IDs, bonus star and CPU match flags and the match type come from the
            // master entry; the event name and description come from the text entry.
            EventMatchModel model = new EventMatchModel(
                  daoEntry.ID,
                  daoEntry.BattleBGID,
                  daoEntry.LandingBGID,
                  daoEntry.EnabledBonusStar,
                  daoEntry.DisableCPUMatch,
                  daoEntry.EventMatchType,
                  textDaoEntry.EventName,
                  textDaoEntry.Description
            );
            return model;
        }
    }
}
