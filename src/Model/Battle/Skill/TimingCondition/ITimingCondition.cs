/*
 * Timing condition contract; SatisfiesCondition takes no arguments, so each implementation holds
 * its own inputs.
 */
namespace Mana.Model.Battle.Skill.TimingCondition
{
    /// <summary>
    /// 発動条件を満たしているかどうか。
    /// </summary>
    public interface ITimingCondition
    {
        bool SatisfiesCondition();
    }
}
