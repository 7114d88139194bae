/*
 * Tutorial lock modes using odd values 1–9, plus None at 0 and Free at 99.
 */
namespace Mana.Model.Battle
{
    public enum TutorialLimitModeType
    {
        None = 0,
        LockAll = 1,
        UseCardUnlock = 3,
        AttackUnlock = 5,
        GuardianPowerUnlock = 7,
        TurnEndUnlock = 9,
        Free = 99
    }
}
