using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Skill.TargetCondition
{
    /// <summary>
    /// As UnitParameter, checked against the number of terrains of an element on the field instead of a fixed value:
    /// reference (1 power, 2 life, 3 cost), element, check (1 or more, 2 or less, 3 equal), field (0 both, 1 own, 2 enemy).
    /// </summary>
    public class UnitParameterByTerrainElementNum : UnitParameter
    {
        protected override int _CheckValue(BattleInfo battleInfo, Side actionSide)
        {
            var terrains = new List<UserCard>();
            if (_argList[3] != 2)
            {
                terrains.AddRange(battleInfo.GetUserByUserId(actionSide.UserId).GetTerrainUserCards());
            }
            if (_argList[3] != 1)
            {
                terrains.AddRange(battleInfo.GetOpponentBattleUserOf(actionSide.UserId).GetTerrainUserCards());
            }
            return terrains.Count(terrain => (int)terrain.CardInfo.ElementType == _argList[1]);
        }
    }
}
