/*
 * Narrows the candidate cells to those where a unit stands that has at least one of the passive
 * ability types given in the arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units that have one of the passive abilities the arguments name (PassiveAbilityHelper.PassiveAbilityType ids).
    /// </summary>
    public class HasPassiveAbility : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            // Units are looked up on the target side's field, not the acting side's.
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                // Each id is cast to PassiveAbilityType; if _Ids() yields none, Any is false and
                // every cell is dropped.
                return unit != null && _Ids().Any(type => Helper.PassiveAbilityHelper.HasPassiveAbility(unit, (Helper.PassiveAbilityHelper.PassiveAbilityType)type));
            }).ToList();
        }
    }
}
