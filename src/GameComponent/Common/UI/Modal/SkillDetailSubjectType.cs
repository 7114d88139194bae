/*
 * Kinds of subject a skill detail covers, numbered from 1, so no member is 0.
 */
namespace Mana.GameComponent.Common.UI.Modal
{
    public enum SkillDetailSubjectType
    {
        Unit = 1,
        Spell,
        Terrain,
        GuardianPower,
    }
}
