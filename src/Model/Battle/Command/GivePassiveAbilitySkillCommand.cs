/*
 * Gives abilities in two passes. _PreExecute resolves the sub-skill targets and builds one ability
 * per unit or guardian into _targetAbilityList, and _Execute later adds each built ability to its
 * target. Because the two passes share that list, _PreExecute must run first. Targets that are
 * neither a unit nor a user get no entry.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Gives the passive ability of the sub skill (haste, taunt, barrier, parameter change...) to
    /// every target: a unit gets a UserCardPassiveAbility, a guardian a BattleUserPassiveAbility.
    /// Subclasses change the ability that is built for a unit through _BuildPassiveAbility.
    /// </summary>
    public class GivePassiveAbilitySkillCommand : SubSkillLogicCommandBase
    {
        private readonly List<KeyValuePair<ILifeModel, AbilityBase>> _targetAbilityList = new List<KeyValuePair<ILifeModel, AbilityBase>>();

        public GivePassiveAbilitySkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo)
        {
        }

        /// <summary>
        /// Resolves the targets, then builds one ability per target from the current state.
        /// </summary>
        protected override void _PreExecute()
        {
            base._PreExecute();
            // The list is cleared on each run so that abilities built by an earlier run are not
            // given twice.
            _targetAbilityList.Clear();
            var helper = new BattleTargetInfoHelper(_battleInfo, _subSkillTargetInfo);
            foreach (var lifeModel in helper.GetMultiLifeModelWithoutTerrain())
            {
                if (lifeModel is UserCard)
                {
                    _targetAbilityList.Add(new KeyValuePair<ILifeModel, AbilityBase>(lifeModel, _BuildPassiveAbility((UserCard)lifeModel)));
                }
                else if (lifeModel is BattleUser)
                {
                    // A guardian's ability is built from its user id alone, with no card.
                    var ability = PassiveAbilityFactory.Build(((BattleUser)lifeModel).UserId, _commandSource, _subSkill, false, _battleInfo.InternalRandom);
                    _targetAbilityList.Add(new KeyValuePair<ILifeModel, AbilityBase>(lifeModel, ability));
                }
            }
        }

        /// <summary>
        /// Builds a unit ability with the target's controller as its user id; overrides return
        /// another ability for the same target.
        /// </summary>
        protected virtual UserCardPassiveAbility _BuildPassiveAbility(UserCard targetUserCard)
        {
            return PassiveAbilityFactory.Build(targetUserCard.ControllerUserId, targetUserCard, _commandSource, _subSkill, false, _battleInfo.InternalRandom);
        }

        protected override LogicCommandResultInfo _Execute()
        {
            foreach (var pair in _targetAbilityList)
            {
                // A target whose built ability is null gets nothing.
                if (pair.Value == null)
                {
                    continue;
                }
                if (pair.Key is UserCard)
                {
                    var userCard = (UserCard)pair.Key;
                    // A unit whose CanAddAbility returns false keeps no ability; a guardian has no
                    // such check.
                    if (userCard.CanAddAbility(pair.Value))
                    {
                        userCard.AddAbility(pair.Value);
                    }
                }
                else
                {
                    ((BattleUser)pair.Key).BattleUserAbilityCollection.AddPassiveAbility((BattleUserPassiveAbility)pair.Value);
                }
            }

            // The result is built from the target info, not from the list, so it names every
            // target, including those skipped above.
            var logicResultData = new SubSkillLogicResultData(
                _commandSource,
                _battleInfo,
                _subSkill,
                new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType),
                null,
                _groupId,
                _battleLogData);
            return new LogicCommandResultInfo(logicResultData);
        }
    }
}
