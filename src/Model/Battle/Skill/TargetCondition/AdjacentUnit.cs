/*
 * Target condition that replaces the candidate list with the reference cell and its adjacent
 * cells, keeping only those that hold a creature card on the targeted side.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Helper;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// 対象マスと隣接するマスのうちユニットがいるマスを対象にする
    /// </summary>
    public class AdjacentUnit : TargetConditionBase
    {
        /// <summary>
        /// The result is built from targetFieldIndex alone, so the incoming fieldIndexLists and
        /// earlier filters are not consulted. Cells come back in ascending index order.
        /// </summary>
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexLists, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            var adjacentFieldIndexList = FieldIndexHelper.GetAdjacentFieldIndexList(targetFieldIndex, includeSelf:false);

            // Neighbours are fetched without the reference cell, which is then appended so it is
            // checked like any neighbour.
            adjacentFieldIndexList.Add(targetFieldIndex);

            return adjacentFieldIndexList
                .OrderBy(fieldIndex => fieldIndex)
                .Where(fieldIndex =>
                {
                    UserCard userCard = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                    if (userCard == null)
                    {
                        return false;
                    }

                    return true;
                })
                .ToList();
        }
    }
}
