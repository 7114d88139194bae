/*
 * Battle log entry kinds with explicit values 0–3; Use is 0, so it is default(LogType).
 */
namespace Mana.Model.Battle.BattleLog
{
    public enum LogType
    {
        Use = 0,
        Trigger = 1,
        Attack = 2,
        BattleUserAbility = 3,
    }
}
