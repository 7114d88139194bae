/*
 * Target side; Owner is 0, so an unset side reads as Owner.
 */
namespace Mana.Model.Battle.Skill
{
    public enum SkillTargetSideType
    {
        Owner = 0,
        Enemy = 1,
        Both = 2,
    }
}
