/*
 * Event data for an instant trigger that holds only the optional chosen battle target;
 * HasChoiceBattleTarget is true when that target is not null.
 */
namespace Mana.Model.Battle.Skill.TimingInfo
{
    public class InstantTimingInfo : ITimingInfo, ITimingInfoChoiceBattleTarget
    {
        public InstantTimingInfo(BattleTargetInfo choiceBattleTargetInfo)
        {
            ChoiceBattleTargetInfo = choiceBattleTargetInfo;
        }

        public bool HasChoiceBattleTarget()
        {
            return ChoiceBattleTargetInfo != null;
        }

        public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }
    }
}
