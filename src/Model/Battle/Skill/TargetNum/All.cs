/*
 * Target count rule that takes every allowed target at once: it is usable in every case, accepts
 * any choice, and resolves to the allowed users and field areas unchanged.
 */
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Validator;

namespace Mana.Model.Battle.Skill.TargetNum
{
    /// <summary>
    /// Every target that the skill target allows is hit; where the card is dropped does not
    /// matter.
    /// </summary>
    public class All : TargetNumBase
    {
        public All()
        {
        }

        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            // Returns true without looking at targetableInfo, so an empty allowed set still counts
            // as usable.
            return new ActionableCheckResult(true);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            // With no user-given target info, the command source's user is the acting user.
            var actionUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            return new BattleTargetInfo(actionUserId, targetableInfo.TargetUserIds, targetableInfo.TargetFieldAreas);
        }
    }
}
