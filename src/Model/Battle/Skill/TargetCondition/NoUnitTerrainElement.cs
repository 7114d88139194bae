using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the cells with a terrain of the elements the arguments name and no unit on it.
    /// </summary>
    public class NoUnitTerrainElement : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard terrain = user.GetTerrainUserCardByFieldIndex(fieldIndex);
                return terrain != null && user.GetCreatureUserCardByFieldIndex(fieldIndex) == null && _Ids().Contains((int)terrain.CardInfo.ElementType);
            }).ToList();
        }
    }
}
