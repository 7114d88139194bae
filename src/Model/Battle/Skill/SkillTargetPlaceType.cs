/*
 * Target area, values 0–9; All is 0, so default(SkillTargetPlaceType) is All rather than a neutral
 * value.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillTargetPlaceType
    {
        All = 0,
        Front = 1,
        Row = 2,
        Column = 3,
        Ahead = 4,
        Itself = 5,
        ItselfRow = 6,
        ItselfColumn = 7,
        ItselfColumnFront = 8,
        ItselfColumnRear = 9,
    }
}
