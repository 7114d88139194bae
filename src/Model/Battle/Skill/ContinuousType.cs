/*
 * Duration kind stored as a byte, so values must fit 0–255; None is 0.
 */
namespace Mana.Model.Battle.Skill
{
    public enum ContinuousType : byte
    {
        None = 0,
        Eternal = 1,
        CurrentTurnOnly = 2,
        UntilNextMyTurn = 3,
    }
}
