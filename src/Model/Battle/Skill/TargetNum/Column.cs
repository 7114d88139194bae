/*
 * Validation checks the shape and side of a single chosen cell. Resolution takes that cell, or the
 * source card's cell, and finds its column through FieldIndexHelper. It then intersects that
 * column with one user's allowed cells and returns them as one field area.
 */
using System.Collections.Generic;
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Validator;

namespace Mana.Model.Battle.Skill.TargetNum
{
    /// <summary>
    /// The allowed targets in the column of the cell the card is dropped on (or of the source
    /// card), on that cell's side.
    /// </summary>
    public class Column : TargetNumBase
    {
        public Column()
        {
        }

        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            // Always usable; whether any cell of the column is allowed is not checked here.
            return new ActionableCheckResult(true);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            // Two areas, or one area with zero or several indexes, fails with the default text
            // key.
            if (checkTargetInfo.TargetFieldAreas.Length != 1 || checkTargetInfo.GetSingleTargetFieldArea().FieldIndexes.Length != 1)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            var targetUserId = checkTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            // Sides are compared with the attacking side's user: an Owner skill must target that
            // user's side, and an Enemy skill must target another side. Any other side type passes
            // both checks.
            if (SkillTargetModel.Side == SkillTargetSideType.Owner && targetUserId != battleInfo.AttackingSide.UserId)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            if (SkillTargetModel.Side == SkillTargetSideType.Enemy && targetUserId == battleInfo.AttackingSide.UserId)
            {
                return new BattleValidationResult(false, DEFAULT_VALIDATION_TEXT_KEY);
            }
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            var actionUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            // With no user target info, the source card's own field index and user are used
            // instead of a drop.
            var fieldIndex = userTargetInfo != null ? userTargetInfo.GetTargetFieldIndex() : source.userCard.FieldIndex;
            var targetUserId = userTargetInfo != null ? userTargetInfo.GetSingleTargetFieldArea().TargetSideUserId : source.userId;
            var columnFieldIndexList = FieldIndexHelper.GetColumnFieldIndexListByColumnIndex(FieldIndexHelper.GetColumnIndex(fieldIndex));
            var targetFieldIndexList = new List<uint>();
            new BattleTargetInfoIterator(battleInfo).ForEachFieldIndex(targetableInfo, (userId, targetableFieldIndex) =>
            {
                // The user and the column must both match, so allowed cells in the same column on
                // the other side are left out.
                if (userId == targetUserId && columnFieldIndexList.Contains(targetableFieldIndex))
                {
                    targetFieldIndexList.Add(targetableFieldIndex);
                }
            });
            // The index array is empty when no allowed cell lies in the column.
            return new BattleTargetInfo(actionUserId, new TargetFieldArea(targetFieldIndexList.ToArray(), targetUserId));
        }
    }
}
