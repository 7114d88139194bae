/*
 * Maps cached InitCardPossessionMaster rows to InitCardPossessionModel objects that hold a card ID
 * and a count, with no text table.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInitCardPossessionRepository:MockMasterDaoRepositoryBase<InitCardPossessionMaster, InitCardPossessionMasterEntry, InitCardPossessionModel>
    {
        public MockInitCardPossessionRepository():base(){}
        public override InitCardPossessionModel CreateById(uint id)
        {
            // ID 0 returns null without touching the cache.
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // CardId is cast to uint and Num to int to match the model constructor.
            var _result = new InitCardPossessionModel(_entry.ID,(uint)_entry.CardId,(int)_entry.Num);
            return _result;
        }

        public override List<InitCardPossessionModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
