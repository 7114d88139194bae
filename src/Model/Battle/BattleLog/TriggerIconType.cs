/*
 * Trigger icon for a log entry; None is 0, so enum fields left unset show no icon kind.
 */
namespace Mana.Model.Battle.BattleLog
{
    public enum TriggerIconType
    {
        None = 0,
        DeathRattle = 1,
        Common = 2,
    }
}
