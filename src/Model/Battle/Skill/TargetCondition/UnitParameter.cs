using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Skill.ActiveCondition;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the units whose parameter passes a check, with the arguments of the unit parameter ability condition
    /// (OwnUnitParameterCondition): reference (1 power, 2 life, 3 cost), value, check (1 or more, 2 or less, 3 equal).
    /// </summary>
    public class UnitParameter : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                return unit != null && new OwnUnitParameterCondition(unit, new List<int> { _argList[0], _CheckValue(battleInfo, actionSide), _argList[2] }).SatisfiesCondition();
            }).ToList();
        }

        /// <summary>The value the parameter is checked against.</summary>
        protected virtual int _CheckValue(BattleInfo battleInfo, Side actionSide)
        {
            return _argList[1];
        }
    }
}
