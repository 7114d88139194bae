/*
 * Log outcome flag; None is 0, so it is the default value.
 */
namespace Mana.Model.Battle.BattleLog
{
    public enum ResultType
    {
        None = 0,
        Dead = 1,
    }
}
