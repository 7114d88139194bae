/*
 * Condition kinds run 1 to 3, so zero, the default, matches none.
 */
namespace Mana.Model.Induction
{
    public enum ConditionType
    {
        StageClear = 1,
        RankMatchResult,
        RankMatchResultRankUp,
    }
}
