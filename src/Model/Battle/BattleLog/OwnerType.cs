/*
 * Side of a log entry; Self is 0, so an unset field reads as Self.
 */
namespace Mana.Model.Battle.BattleLog
{
    public enum OwnerType
    {
        Self = 0,
        Opponent = 1,
    }
}
