/*
 * Single-method checker; Check takes no arguments, so each implementation must hold its own
 * inputs.
 */
namespace Mana.Model.Battle.ActionableConditionChecker
{
    public interface IBattleActionableConditionChecker
    {
        ActionableCheckResult Check();
    }
}
