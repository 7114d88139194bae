/*
 * Builds EventLeagueModel objects from the event league master and its text master, joined by ID
 * through an IDefaultMasterContext. CreateById asserts the master entry exists, looks up the
 * optional text entry and passes both to _CreateByEntry. CreateAll builds every league through
 * CreateById. GetByEventId searches that full list by event ID. A missing text entry is replaced
 * with an empty one, which debug builds fill with a message naming the ID.
 */
using MIDEFEN.Repository;
using UniRx;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using System.Collections.Generic;

namespace Mana.Repository.MasterData
{
    public class EventLeagueRepository : MasterDaoRepositoryBase<EventLeagueMaster, EventLeagueMasterEntry, EventLeagueModel>
    {
        /// <summary>
        /// Stays null after the parameterless constructor, so lookups need GetRepository or the
        /// one-argument constructor.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public EventLeagueRepository()
        {
        }

        public EventLeagueRepository( IDefaultMasterContext masterContext )
        {
            _masterContext = masterContext;
        }

        public static EventLeagueRepository GetRepository()
        {
            return new EventLeagueRepository(MasterContextMap.Default);
        }

        public override EventLeagueModel CreateById( uint id )
        {
            // ID 0 yields null with no lookup.
            if(id == 0)
            {
                return null;
            }

            EventLeagueMasterEntry daoEntry = _masterContext.EventLeagueMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(daoEntry, Mana.Model.Config.ErrorCode.IS_NULL,"EventLeagueのID:" + id.ToString() + "がnullです");

            // Null when no text row shares this ID.
            EventLeagueTextMasterEntry textDaoEntry = _masterContext.EventLeagueTextMaster.GetEntry(id);

            EventLeagueModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        public override List<EventLeagueModel> CreateAll()
        {
            IList<EventLeagueMasterEntry> daoEntries = _masterContext.EventLeagueMaster.GetAllEntries();
            List<EventLeagueModel> models = new List<EventLeagueModel>();
            for (int i = 0; i < daoEntries.Count; i++)
            {
                // Entries are fetched again by ID; an entry with ID 0 would add null.
                models.Add(CreateById(daoEntries[i].ID));
            }

            return models;
        }

        private EventLeagueModel _CreateByEntry(EventLeagueMasterEntry daoEntry, EventLeagueTextMasterEntry textDaoEntry)
        {
            if(textDaoEntry == null)
            {
                textDaoEntry = new EventLeagueTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
                    // Debug builds set every public property except ID and IDAsString to a message
                    // containing daoEntry.ID.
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
            // League name, description and rule come from the text entry; the schedule, news ID
            // and required rank IDs come from the master entry.
            EventLeagueModel model = new EventLeagueModel(
                  daoEntry.ID,
                  daoEntry.EventID,
                  daoEntry.UniqueKey,
                  daoEntry.StartTime,
                  daoEntry.EndTime,
                  daoEntry.NewsId,
                  daoEntry.RequireRankIDs,
                  textDaoEntry.LeagueName,
                  textDaoEntry.Description,
                  textDaoEntry.Rule
            );
            return model;
        }
        
        public EventLeagueModel GetByEventId(uint eventId)
        {
            // Builds every model and returns the first whose EventID equals eventId; List.Find
            // returns null when none matches, and only the first match is returned if several
            // leagues share an event.
            return CreateAll().Find(e => e.EventID == eventId);
        }
    }
}
