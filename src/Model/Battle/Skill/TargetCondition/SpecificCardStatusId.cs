using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// Keeps the cells whose unit (or, with no unit, terrain) is of a card status the arguments name.
    /// </summary>
    public class SpecificCardStatusId : TargetConditionBase
    {
        public override List<uint> UpdateFieldIndex(List<uint> fieldIndexList, BattleInfo battleInfo, Side actionSide, Side targetSide, uint targetFieldIndex)
        {
            BattleUser user = battleInfo.GetUserByUserId(targetSide.UserId);
            return fieldIndexList.Where(fieldIndex =>
            {
                UserCard unit = user.GetCreatureUserCardByFieldIndex(fieldIndex);
                UserCard card = unit ?? user.GetTerrainUserCardByFieldIndex(fieldIndex);
                return card != null && _Ids().Contains((int)card.CardStatusId);
            }).ToList();
        }
    }
}
