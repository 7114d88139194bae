/*
 * Target count rule that picks a single unit by itself: it never rejects a choice, and it resolves
 * by scanning each user's card order for the first living creature the allowed set includes.
 */
using System.Linq;
using Mana.Model.Battle.ActionableConditionChecker;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Validator;

namespace Mana.Model.Battle.Skill.TargetNum
{
    /// <summary>
    /// The allowed unit that has been on the field longest (the first in its user's play order);
    /// the guardians allowed, when there is no such unit.
    /// </summary>
    public class OldOne : TargetNumBase
    {
        public OldOne()
        {
        }

        protected override ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            // Usable and valid in every case; a player's choice only supplies the acting user and
            // never changes which unit is picked.
            return new ActionableCheckResult(true);
        }

        protected override BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            return new BattleValidationResult(true);
        }

        protected override BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            var actionUserId = userTargetInfo != null ? userTargetInfo.ActionUserId : source.userId;
            // The attacking side's user is scanned first, so a match there wins over any defender
            // unit, whatever their order across users.
            foreach (var user in new[] { battleInfo.GetAttackingSideUser(), battleInfo.GetDefenderSideUser() })
            {
                // Dead creatures and non-creature cards are skipped before the allowed check, and
                // FirstOrDefault keeps the earliest match in UserCardAdditionalOrderList.
                var oldest = user.UserCardAdditionalOrderList
                    .Where(userCard => userCard.IsCreature() && !userCard.IsDead())
                    .FirstOrDefault(userCard => targetableInfo.ContainsFieldIndex(user.UserId, userCard.FieldIndex));
                if (oldest != null)
                {
                    return new BattleTargetInfo(actionUserId, oldest);
                }
            }
            // With no match on either side, only the allowed user ids remain, with an empty field
            // area array.
            return new BattleTargetInfo(actionUserId, targetableInfo.TargetUserIds, new TargetFieldArea[0]);
        }
    }
}
