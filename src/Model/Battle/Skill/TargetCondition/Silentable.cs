using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units that have an ability a silence would take (one not yet expired, other than a silence).
    /// </summary>
    public class Silentable : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                return unit != null && unit.AbilityList.Any(ability => !ability.IsExpired && !(ability is Mana.Model.Card.Ability.SilenceAbility));
            }).ToList();
        }
    }
}
