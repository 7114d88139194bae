/*
 * Narrows candidate cells to those on the target side's field holding a unit with at least one
 * unit-free cell directly left or right in the same row; terrain does not block, since only
 * creature cards are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units with an empty cell beside them in their row (where a slide can move them).
    /// </summary>
    public class MovableUnit : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                if (unit == null)
                {
                    return false;
                }
                // At an edge these helpers return the cell itself, so the inequality checks below
                // keep a unit from counting its own cell as a free neighbour.
                uint left = Helper.FieldIndexHelper.GetLeftFieldIndex(fieldIndex);
                uint right = Helper.FieldIndexHelper.GetRightFieldIndex(fieldIndex);
                // A unit in column 0 is judged only by its right-hand cell: it stays when that
                // cell holds no unit and drops out when it does.
                return (left != fieldIndex && user.GetCreatureUserCardByFieldIndex(left) == null) || (right != fieldIndex && user.GetCreatureUserCardByFieldIndex(right) == null);
            }).ToList();
        }
    }
}
