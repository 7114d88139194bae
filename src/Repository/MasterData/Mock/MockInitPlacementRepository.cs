/*
 * Maps cached InitPlacementMaster rows one to one onto InitPlacementModel objects. It copies
 * battle, side, field slot, card, terrain, skill, status, stat adjustments, and initial mana and
 * hand values, with no casts or text lookup.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInitPlacementRepository:MockMasterDaoRepositoryBase<InitPlacementMaster, InitPlacementMasterEntry, InitPlacementModel>
    {
        public MockInitPlacementRepository():base(){}
        public override InitPlacementModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // The nineteen arguments are positional. The mana values run SelfInitialMana,
            // SelfInitialMaxMana, OpponentInitialMana, OpponentInitialMaxMana, followed by self
            // and then opponent hands.
            var _result = new InitPlacementModel(_entry.ID,_entry.BattleType,_entry.BattleId,_entry.PlayerSide,_entry.FieldIndex,_entry.CardId,_entry.TerrainCardId,_entry.SkillId,_entry.HasSummonSick,_entry.Damage,_entry.AddAttack,_entry.AddLife,_entry.Status,_entry.SelfInitialMana,_entry.SelfInitialMaxMana,_entry.OpponentInitialMana,_entry.OpponentInitialMaxMana,_entry.SelfInitialHands,_entry.OpponentInitialHands);
            return _result;
        }

        public override List<InitPlacementModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
