/*
 * Target count mode, values 0–5; One is 0, so it is the default.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillTargetNumType
    {
        One = 0,
        Column = 1,
        Row = 2,
        All = 3,
        RandomOne = 4,
        OldOne = 5,
    }
}
