/*
 * Narrows candidate cells to those on the target side's field holding a unit whose current life is
 * below its current max life, keeping input order.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units whose life is below their max life.
    /// </summary>
    public class NoMaxHp : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                // Empty cells drop out, and so does a unit at full life: life 4 of max 4 fails the
                // strict test, life 3 of max 4 stays.
                return unit != null && unit.GetCurrentLife() < unit.GetCurrentMaxLife();
            }).ToList();
        }
    }
}
