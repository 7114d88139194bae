using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the empty cells of the rows where no taunt unit stands (where a taunt unit may be put).
    /// </summary>
    public class NoUnitAndNoTauntRow : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                uint row = Helper.FieldIndexHelper.GetRowIndex(fieldIndex);
                return user.GetCreatureUserCardByFieldIndex(fieldIndex) == null
                    && !Helper.FieldIndexHelper.GetRowFieldIndexListByRowIndex(row).Any(index => user.GetCreatureUserCardByFieldIndex(index) != null && user.GetCreatureUserCardByFieldIndex(index).HasTaunt());
            }).ToList();
        }
    }
}
