using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Builds CPU battle setup models from cached rows. Each row holds HP for both sides, AI logic
    /// settings, card and guardian IDs for enemy and player, shuffle and first-attacker flags, and
    /// UI option flags. CreateAll maps every entry through CreateById.
    /// </summary>
    public class MockCpuBattleRepository : MockMasterDaoRepositoryBase<Dao.MasterData.CpuBattleMaster, Dao.MasterData.CpuBattleMasterEntry, Model.MasterData.CpuBattleModel>
    {
        public override Model.MasterData.CpuBattleModel CreateById(uint id)
        {
            // ID 0 is the no-row case and returns null.
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Enemy fields come before player fields in this positional argument list, apart from
            // HP, where player comes first.
            return new Model.MasterData.CpuBattleModel(dao.ID, dao.PlayerHp, dao.EnemyHp, dao.AILogicType, dao.AILogicId, dao.EnemyCardIds, dao.EnemyGuardianId, dao.PlayerCardIds, dao.PlayerGuardianId, dao.OptionalEnemyName, dao.OptionalEnemyAllianceId, dao.IsPlayerDeckShuffle, dao.IsEnemyDeckShuffle, dao.IsFirstAttacker, dao.HasTimeLimit, dao.HasMulligan, dao.HasMenu, dao.HasGuardianChat, dao.BackgroundId);
        }

        public override List<Model.MasterData.CpuBattleModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
