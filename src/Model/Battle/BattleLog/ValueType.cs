/*
 * Kind of log value; inside this namespace the name hides System.ValueType, so qualify it where
 * both are meant.
 */
namespace Mana.Model.Battle.BattleLog
{
    public enum ValueType
    {
        None = 0,
        Damage = 1,
        Heal = 2,
        Divide = 3,
    }
}
