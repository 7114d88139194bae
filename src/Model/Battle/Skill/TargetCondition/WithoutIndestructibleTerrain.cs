/*
 * Filters the target side user's cells, keeping each cell that has no terrain or whose terrain
 * reports no indestructible; a unit on the cell is not looked at.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the cells whose terrain, if any, is not indestructible.
    /// </summary>
    public class WithoutIndestructibleTerrain : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard terrain = user.GetTerrainUserCardByFieldIndex(fieldIndex);
                // A null terrain passes before HasIndestructible is reached, so bare cells stay in
                // the list.
                return terrain == null || !terrain.HasIndestructible();
            }).ToList();
        }
    }
}
