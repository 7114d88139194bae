/*
 * Exposes a chosen battle target, with HasChoiceBattleTarget as a separate presence check.
 */
namespace Mana.Model.Battle.Skill.TimingInfo
{
    public interface ITimingInfoChoiceBattleTarget
    {
        BattleTargetInfo ChoiceBattleTargetInfo { get; }
        bool HasChoiceBattleTarget();
    }
}
