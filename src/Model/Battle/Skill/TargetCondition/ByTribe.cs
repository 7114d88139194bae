/*
 * Narrows candidate cells to those on the target side's field holding a unit whose tribe id, cast
 * to int, is among the ids _Ids() returns, keeping input order.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units of the tribes the arguments name.
    /// </summary>
    public class ByTribe : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                // Empty cells drop out, and an empty id collection keeps no unit at all.
                return unit != null && _Ids().Contains((int)unit.CardInfo.TribeId);
            }).ToList();
        }
    }
}
