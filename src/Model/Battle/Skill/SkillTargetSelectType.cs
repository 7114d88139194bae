/*
 * Target selection mode; Drop is 0, so it is the default.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillTargetSelectType
    {
        Drop = 0,
        Choice = 1,
        TriggerTarget = 2,
    }
}
