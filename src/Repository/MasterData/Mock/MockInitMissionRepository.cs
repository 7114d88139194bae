/*
 * Turns cached InitMissionMaster rows into InitMissionModel objects carrying mission ID, status,
 * current count and reset value; no text table is used.
 */
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockInitMissionRepository:MockMasterDaoRepositoryBase<InitMissionMaster, InitMissionMasterEntry, InitMissionModel>
    {
        public MockInitMissionRepository():base(){}
        public override InitMissionModel CreateById(uint id)
        {
            if(id==0)return null;
            var _entry = _cachedDaoEntry[id];
            if(_entry==null)return null;
            // Explicit casts convert MissionID to uint, CurrentNum to int and ResetsAt to string
            // for the constructor.
            var _result = new InitMissionModel(_entry.ID,(uint)_entry.MissionID,_entry.MissionStatus,(int)_entry.CurrentNum,(string)_entry.ResetsAt);
            return _result;
        }

        public override List<InitMissionModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
