/*
 * Adapter that runs a SkillTarget's user-target validation on a stored chosen target. One
 * constructor builds the SkillTarget from a target type through SkillTargetFactory. Validate
 * passes null as the targetable info, while ValidateWithBattleTargetInfo passes the dropped target
 * info in that position.
 */
using UnityEngine;
using Mana.Model.Card;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Validator
{
    public class TargetValidator : IBattleValidator
    {
        private BattleTargetInfo _battleTargetInfo;

        private BattleInfo _battleInfo;

        private SkillTarget _skillTarget;

        public TargetValidator(SkillTargetType targetType, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo)
                    : this(SkillTargetFactory.Build(targetType), battleTargetInfo, battleInfo)
        {
        }

        public TargetValidator(SkillTarget skillTarget, BattleTargetInfo battleTargetInfo, BattleInfo battleInfo)
        {
            _battleTargetInfo = battleTargetInfo;
            _battleInfo = battleInfo;
            _skillTarget = skillTarget;
        }

        public BattleValidationResult Validate()
        {
            // Targetable info is null here, so the skill target's validation must cope with having
            // no targetable set.
            return _skillTarget.UserSelectTargetValidate(_battleInfo, _battleTargetInfo, null);
        }

        public BattleValidationResult ValidateWithBattleTargetInfo(BattleTargetInfo dropBattleTargetInfo)
        {
            return _skillTarget.UserSelectTargetValidate(_battleInfo, _battleTargetInfo, dropBattleTargetInfo);
        }
    }
}
