/*
 * Manual AI step kind; no member is 0, so default(ManualAIType) matches no name.
 */
namespace Mana.Model.Battle
{
    public enum ManualAIType
    {
        Summon = 1,
        AttackUnit = 2,
        Delay = 3,
        TurnEnd = 9
    }
}
