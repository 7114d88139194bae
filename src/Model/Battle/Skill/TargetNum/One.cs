/*
 * Target count rule for a single target. It is usable only when some target is allowed. A choice
 * is valid only when it names exactly one user or cell from the allowed set. It resolves to the
 * checked choice or, with none, to a lone allowed candidate.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Validator;

namespace Mana.Model.Battle.Skill.TargetNum
{
    /// <summary>
    /// One target: the one the user drops the card on (or chooses), which must be one that the
    /// skill target allows. Without a choice (a trigger) the only allowed target is taken, if
    /// there is exactly one.
    /// </summary>
    public class One : TargetNumBase
    {
        public One()
        {
        }

        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            return new ActionableCheckResult(targetableInfo.HasAnyTarget(), DEFAULT_VALIDATION_TEXT_KEY);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            // Users and field indexes are counted together: one user id plus one cell gives 2 and
            // fails, and an empty choice gives 0 and fails.
            int targetNum = checkTargetInfo.TargetUserIds.Length + checkTargetInfo.TargetFieldAreas.Sum(area => area.FieldIndexes.Length);
            if (targetNum != 1 || !_IsContainTarget(battleInfo, checkTargetInfo, targetableInfo))
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            var actionUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            // A user target info with no targets falls through to the automatic pick below.
            if (userTargetInfo != null && userTargetInfo.HasAnyTarget())
            {
                // A given choice that fails validation yields a target info holding only the
                // acting user; it does not fall back to a candidate.
                if (_Validate(battleInfo, userTargetInfo, targetableInfo).IsValid)
                {
                    return new BattleTargetInfo(actionUserId, userTargetInfo.TargetUserIds, userTargetInfo.TargetFieldAreas);
                }
                return new BattleTargetInfo(actionUserId);
            }
            // Each allowed user and each allowed cell becomes one candidate; two allowed cells,
            // for example, give two candidates, so nothing is picked.
            var candidates = new List<BattleTargetInfo>();
            foreach (var userId in targetableInfo.TargetUserIds)
            {
                candidates.Add(new BattleTargetInfo(actionUserId, userId));
            }
            new BattleTargetInfoIterator(battleInfo).ForEachFieldIndex(targetableInfo, (userId, fieldIndex) =>
            {
                candidates.Add(new BattleTargetInfo(actionUserId, new TargetFieldArea(fieldIndex, userId)));
            });
            return candidates.Count == 1 ? candidates[0] : new BattleTargetInfo(actionUserId);
        }
    }
}
