using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the cells with a terrain (with card status ids as arguments: a terrain of those).
    /// </summary>
    public class OnTerrain : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard terrain = user.GetTerrainUserCardByFieldIndex(fieldIndex);
                return terrain != null && (_Ids().Count == 0 || _Ids().Contains((int)terrain.CardStatusId));
            }).ToList();
        }
    }
}
