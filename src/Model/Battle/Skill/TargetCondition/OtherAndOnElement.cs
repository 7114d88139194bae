using System.Collections.Generic;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// The other units (Other) on a terrain of the elements the arguments name.
    /// </summary>
    public class OtherAndOnElement : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            var condition = new OnElement();
            condition.SetArg(_argList[0], _argList[1], _argList[2], _argList[3], _argList[4], _argList[5]);
            return new Other().UpdateFieldIndex(condition.UpdateFieldIndex(fieldIndexList, battleInfo, actionSide, targetSide, targetFieldIndex), battleInfo, actionSide, targetSide, targetFieldIndex);
        }
    }
}
