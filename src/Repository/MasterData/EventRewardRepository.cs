/*
 * Builds EventRewardModel objects from the event reward master alone, reading entries through
 * GetEntry and GetAllEntries on the MasterDaoRepositoryBase base class rather than through a
 * master context. No text master is joined, so each model comes straight from one entry in
 * _CreateByEntry. Each model carries an event ID, an order range, a card ID list and six reward
 * slots, each made of an item type, a count and an ID.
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
    public class EventRewardRepository : MasterDaoRepositoryBase<EventRewardMaster, EventRewardMasterEntry, EventRewardModel>
    {
        public EventRewardRepository()
        {
        }

        public override EventRewardModel CreateById( uint id )
        {
            if(id == 0)
            {
                return null;
            }

            EventRewardMasterEntry daoEntry = GetEntry(id);
            // An unknown ID yields null here, with no assertion.
            if(daoEntry == null)
            {
                return null;
            }
            EventRewardModel model = _CreateByEntry(daoEntry);
            return model;
        }

        public override List<EventRewardModel> CreateAll()
        {
            // Maps entries directly instead of going through CreateById, so an entry with ID 0
            // still becomes a model here.
            return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
        }

        private EventRewardModel _CreateByEntry(EventRewardMasterEntry daoEntry)
        {
            // The explicit casts convert each entry field to the type the model constructor takes;
            // for each of slots 1 through 6 the arguments go in the order item type, count, ID.
            EventRewardModel model = new EventRewardModel(
                        daoEntry.ID,
                        (uint)daoEntry.EventId,
                        (uint)daoEntry.MinOrder,
                        (uint)daoEntry.MaxOrder,
                        (string)daoEntry.CardIdList,
                        (uint)daoEntry.ItemType1,
                        (uint)daoEntry.Num1,
                        (uint)daoEntry.Id1,
                        (uint)daoEntry.ItemType2,
                        (uint)daoEntry.Num2,
                        (uint)daoEntry.Id2,
                        (uint)daoEntry.ItemType3,
                        (uint)daoEntry.Num3,
                        (uint)daoEntry.Id3,
                        (uint)daoEntry.ItemType4,
                        (uint)daoEntry.Num4,
                        (uint)daoEntry.Id4,
                        (uint)daoEntry.ItemType5,
                        (uint)daoEntry.Num5,
                        (uint)daoEntry.Id5,
                        (uint)daoEntry.ItemType6,
                        (uint)daoEntry.Num6,
                        (uint)daoEntry.Id6
            );
            return model;
        }
    }
}
