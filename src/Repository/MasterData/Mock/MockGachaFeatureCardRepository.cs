/*
 * Builds GachaFeatureCardModel objects straight from cached main-table rows, copying the gacha ID,
 * card ID, display order and comment with no text lookup or casts.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockGachaFeatureCardRepository:MockMasterDaoRepositoryBase<GachaFeatureCardMaster, GachaFeatureCardMasterEntry, GachaFeatureCardModel>
    {
        public MockGachaFeatureCardRepository():base(){}
        public override GachaFeatureCardModel CreateById(uint id)
        {
            // Returns null for ID 0 or a null cached row; otherwise each call creates a new model.
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            var _result = new GachaFeatureCardModel(_entry.ID,_entry.GachaId,_entry.CardId,_entry.DispOrder,_entry.Comment);
            return _result;
        }

        public override List<GachaFeatureCardModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
