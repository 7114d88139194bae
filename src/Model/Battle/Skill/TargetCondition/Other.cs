using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps every cell but the one of the skill's own card (on its own side): "the other units".
    /// </summary>
    public class Other : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            if (actionSide.UserId != targetSide.UserId)
            {
                return fieldIndexList;
            }
            return fieldIndexList.Where(fieldIndex => fieldIndex != targetFieldIndex).ToList();
        }
    }
}
