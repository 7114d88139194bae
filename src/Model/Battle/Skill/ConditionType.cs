/*
 * Skill condition kinds in numeric bands: 1–3 placement, 1001–1003 terrain, 1101–1102 guardian,
 * 1201–1203 own units, 1301–1302 neighbouring units and 1401 turn. None is 0.
 */
namespace Mana.Model.Battle.Skill
{
    public enum ConditionType
    {
        None = 0,
        OnForwardField = 1,
        OnSameTerrainElement = 2,
        OnDifferentTerrainElement = 3,
        TerrainPlacedNum = 1001,
        OnSpecifiedTerrain = 1002,
        NoUnitOnThisTerrain = 1003,
        GuardianLife = 1101,
        IsGuardianAwake = 1102,
        CardStatusIdPlacedNum = 1201,
        OwnUnitParameter = 1202,
        OwnUnitHasPassiveAbility = 1203,
        NoEnemyUnitOnSameColumn = 1301,
        AdjacentUnitNum = 1302,
        OnSpecifiedUserTurn = 1401,
    }
}
