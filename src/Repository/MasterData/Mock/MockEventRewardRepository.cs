/*
 * Turns cached EventRewardMaster rows into EventRewardModel objects, one model per row, with no
 * text table. CreateById does the field mapping, and CreateAll applies it to every entry the base
 * class returns, in that order.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockEventRewardRepository:MockMasterDaoRepositoryBase<EventRewardMaster, EventRewardMasterEntry, EventRewardModel>
    {
        public MockEventRewardRepository():base(){}
        public override EventRewardModel CreateById(uint id)
        {
            // ID 0 short-circuits to null before any cache lookup, and a null cached entry also
            // yields null.
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // The six ItemType/Num/Id triples are passed in order 1 to 6, each cast to the type
            // the constructor takes.
            var _result = new EventRewardModel(_entry.ID,(uint)_entry.EventId,(uint)_entry.MinOrder,(uint)_entry.MaxOrder,(string)_entry.CardIdList,(uint)_entry.ItemType1,(uint)_entry.Num1,(uint)_entry.Id1,(uint)_entry.ItemType2,(uint)_entry.Num2,(uint)_entry.Id2,(uint)_entry.ItemType3,(uint)_entry.Num3,(uint)_entry.Id3,(uint)_entry.ItemType4,(uint)_entry.Num4,(uint)_entry.Id4,(uint)_entry.ItemType5,(uint)_entry.Num5,(uint)_entry.Id5,(uint)_entry.ItemType6,(uint)_entry.Num6,(uint)_entry.Id6);
            return _result;
        }

        public override List<EventRewardModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
