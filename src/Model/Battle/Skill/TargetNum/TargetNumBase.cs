/*
 * Base for the target-count strategies: each public entry point forwards unchanged to an abstract
 * hook that a subclass supplies, so callers see one uniform usability check, validation and target
 * resolution. SkillTargetModel is assigned from outside and read by subclass validation, so it
 * must be set before UserSelectTargetValidate runs. _IsContainTarget is a shared helper that tells
 * whether a chosen target lies wholly inside a targetable set.
 */
using Mana.Model.Battle.Command;
using Mana.Model.MasterData;
using Mana.Model.Battle.Helper;
using Mana.Model.Battle.Validator;
using Mana.Model.Battle.ActionableConditionChecker;

namespace Mana.Model.Battle.Skill.TargetNum
{
    public abstract class TargetNumBase : ITargetNum
    {
        protected const string DEFAULT_VALIDATION_TEXT_KEY = "BATTLE_SCENE_INVALID_PLACE_FOR_SORCERY";

        public SkillTargetModel SkillTargetModel { get; set; }

        protected TargetNumBase()
        {
        }

        public ActionableCheckResult IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo)
        {
            return _IsUsable(battleInfo, user, targetableInfo);
        }

        public BattleValidationResult UserSelectTargetValidate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            return _Validate(battleInfo, checkTargetInfo, targetableInfo);
        }

        public BattleTargetInfo UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo)
        {
            return _UpdateBattleTargetInfo(source, battleInfo, userTargetInfo, targetableInfo);
        }

        /// <summary>
        /// Counts every field index and every player in checkTargetInfo, and separately counts each
        /// match against targetableInfo. An index matches an area of the same side that lists it,
        /// and a player matches an equal targetable user id. Returns true when the counts agree, so
        /// a check target with nothing in it passes. Example: two chosen cells, only one of them
        /// targetable, give 2 against 1 and false.
        /// </summary>
        protected bool _IsContainTarget(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo)
        {
            var targetCount = 0;
            var containCount = 0;

            var battleTargetInfoIterator = new BattleTargetInfoIterator(battleInfo);
            battleTargetInfoIterator.ForEachFieldIndex(checkTargetInfo, (checkUserId, checkFieldIndex) =>
            {
                targetCount = targetCount + 1;
                foreach (var targetableFieldArea in targetableInfo.TargetFieldAreas)
                {
                    if (checkUserId == targetableFieldArea.TargetSideUserId && System.Linq.Enumerable.Contains(targetableFieldArea.FieldIndexes, checkFieldIndex))
                    {
                        containCount = containCount + 1;
                    }
                }
            }
            );
            battleTargetInfoIterator.ForEachBattleUser(checkTargetInfo, (checkUser) =>
            {
                targetCount = targetCount + 1;
                var checkUserId = checkUser.UserId;
                foreach (var targetableUserId in targetableInfo.TargetUserIds)
                {
                    if (checkUserId == targetableUserId)
                    {
                        containCount = containCount + 1;
                    }
                }
            }
            );
            return targetCount == containCount ? true : false;
        }

        protected abstract ActionableCheckResult _IsUsable(BattleInfo battleInfo, BattleUser user, BattleTargetInfo targetableInfo);
        protected abstract BattleValidationResult _Validate(BattleInfo battleInfo, BattleTargetInfo checkTargetInfo, BattleTargetInfo targetableInfo);
        protected abstract BattleTargetInfo _UpdateBattleTargetInfo(CommandSource source, BattleInfo battleInfo, BattleTargetInfo userTargetInfo, BattleTargetInfo targetableInfo);
    }
}
