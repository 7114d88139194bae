/*
 * Maps cached GachaAnimationLotMaster rows to GachaAnimationLotModel objects with no text table;
 * CreateAll runs CreateById on each entry from GetAllEntries.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockGachaAnimationLotRepository:MockMasterDaoRepositoryBase<GachaAnimationLotMaster, GachaAnimationLotMasterEntry, GachaAnimationLotModel>
    {
        public MockGachaAnimationLotRepository():base(){}
        public override GachaAnimationLotModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _result = new GachaAnimationLotModel(_entry.ID,_entry.AnimationId,_entry.Rankup,_entry.Rarity1,_entry.Rarity2,_entry.Rarity3,_entry.Rarity4,_entry.Rarity5);
            return _result;
        }

        public override List<GachaAnimationLotModel> CreateAll()
        {
            // An entry whose ID is 0 becomes a null element rather than being skipped, so the list
            // has exactly one element per entry.
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
