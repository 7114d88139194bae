/*
 * Unlocked is 0 and so the default; ReceivedRewards is 1.
 */
namespace Mana.Model.Mission
{
    public enum MissionStatus
    {
        Unlocked,
        ReceivedRewards,
    }
}
