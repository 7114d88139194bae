/*
 * Attaches a trigger ability, identified by a skill id argument, to each targeted model. A user
 * card receives a new non-builtin UserCardTriggerAbility built from a fresh BattleSkill. A battle
 * user has the ability added through its ability collection. The change is applied directly during
 * execution, so the result carries no follow-up queue, an empty target value list and no battle
 * log data.
 */
using Mana.Model.Card;
using Mana.Model.Card.Ability;
using Config = Mana.Model.Config;
using System.Collections.Generic;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// 引数のスキルIDのTriggerAbilityを追加する
    /// 対象がユニットの場合はユニットに、対象がUserの場合はUserに追加する。
    /// </summary>
    public class AddTriggerAbilitySkillCommand : SubSkillLogicCommandBase
    {
        /// <summary>
        /// Argument positions: the trigger skill id, and a flag that is read only when a battle
        /// user is targeted.
        /// </summary>
        private const int _SKILL_ID_INDEX = 0;
        private const int _IS_AWAKEN_INDEX = 1;
        public AddTriggerAbilitySkillCommand(CommandBuildInfo commandBuildInfo)
            : base((SubSkillCommandBuildInfo)commandBuildInfo, isUsedTarget:true)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var triggerAbilitySkillId = (uint)this._subSkill.argList[_SKILL_ID_INDEX];

            // Nothing is ever added to this list, so the result always reports an empty set of
            // target values.
            var targetValueList = new List<TargetValue>();

            var targetInfo = new BattleTargetInfoHelper(this._battleInfo, this._subSkillTargetInfo);
            var multiLifeModel = targetInfo.GetMultiLifeModelWithoutTerrain();
            // Null entries are skipped, and models that are neither a user card nor a battle user
            // fall through both branches unchanged.
            for (int i = 0; i < multiLifeModel.Count; ++i)
            {
                var lifeModel = multiLifeModel[i];
                if (lifeModel == null)
                {
                    continue;
                }

                if (lifeModel is UserCard)
                {
                    var userCard = (UserCard)lifeModel;

                    // A separate BattleSkill is built for each targeted card from the skill id and
                    // the keyword map from SkillKeywordRepository.
                    var battleSkill = new Battle.Skill.BattleSkill(
                        triggerAbilitySkillId, 
                        SkillKeywordRepository.GetKeyToSkillKeywordModelMap()
                    );
                    // The ability info is built with the card's ControllerUserId as its user.
                    var abilityInfo = new UserCardTriggerAbilityInfo(
                        userCard.ControllerUserId,
                        battleSkill,
                        userCard
                    );

                    // Takes the card's next trigger ability index and advances it, so two
                    // abilities added to the same card get distinct indexes.
                    var abilityIndex = userCard.GetAndIncrementTriggerAbilityIndex();
                    var ability = new UserCardTriggerAbility(
                        abilityInfo,
                        abilityIndex,
                        isBuiltin: false
                    );

                    userCard.AddAbility(ability);                    
                }
                else if (lifeModel is BattleUser)
                {
                    // Any positive argument sets the awaken flag; zero or less clears it.
                    var isAwaken = this._subSkill.argList[_IS_AWAKEN_INDEX] > 0 ? true : false;
                    var battleUser = (BattleUser)lifeModel;
                    battleUser.BattleUserAbilityCollection.AddTriggerAbilityBySkillId(triggerAbilitySkillId, isAwaken);
                }
            }

            var skill = this._subSkill;
            var commandSource = this._commandSource;
            BattleInfo battleInfo = this._battleInfo;
            var subSkillTargetInfo = this._subSkillTargetInfo;
            var skillType = skill.skillType;
            var targetValueSet = new TargetValueSet(
                subSkillTargetInfo,
                skillType,
                (List<TargetValue>) null,
                targetValueList
            );
            var logicResultData = new SubSkillLogicResultData(
                commandSource: commandSource,
                battleInfo: battleInfo,
                subSkill: skill,
                targetValueSet: targetValueSet,
                uiInfo: null,
                seId: 0,
                battleLogData: null
            );
            return new LogicCommandResultInfo(logicResultData);
        }
    }
}
