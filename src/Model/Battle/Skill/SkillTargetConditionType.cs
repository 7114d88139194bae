/*
 * Target filter kinds numbered 0–30 without gaps; None is 0 and the default. Many members combine
 * simpler ones, such as OtherAndByTribe (20) joining Other (19) with ByTribe (3). The NoTerrain
 * checks also have WithoutIndestructible variants.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillTargetConditionType
    {
        None = 0,
        AtkLow = 1,
        AtkOver = 2,
        ByTribe = 3,
        HpOver = 4,
        NoUnit = 5,
        NoTerrain = 6,
        NoTerrainWithoutIndestructible = 7,
        NoTerrainElement = 8,
        NoTerrainElementWithoutIndestructible = 9,
        NoTribe = 10,
        MovableUnit = 11,
        NoMaxHp = 12,
        NoUnitAndNoTauntRow = 13,
        NoUnitTerrain = 14,
        NoUnitTerrainElement = 15,
        OnDamaged = 16,
        OnTerrain = 17,
        OnElement = 18,
        Other = 19,
        OtherAndByTribe = 20,
        OtherAndOnTerrain = 21,
        OtherAndOnElement = 22,
        Silentable = 23,
        SpecificCardStatusId = 24,
        WithoutIndestructibleTerrain = 25,
        UnitParameter = 26,
        AdjacentUnit = 27,
        OtherAndAdjacentUnit = 28,
        HasPassiveAbility = 29,
        UnitParameterByTerrainElementNum = 30,
    }
}
