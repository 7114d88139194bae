/*
 * Basic CPU action kinds; Attack is 0, so it is the default value.
 */
namespace Mana.Model.Battle.CPU
{
    /// <summary>
    /// cpuの基礎行動
    /// </summary>
    public enum CPUAction
    {
        Attack = 0,
        UseCard = 1,
        UseGuardianPower = 2,
        TurnEnd = 3,
    }
}
