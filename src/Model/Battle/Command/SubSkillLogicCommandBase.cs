/*
 * Base for commands that run one sub-skill. The constructor takes the sub-skill and its extra
 * parameters from the build info and may open a battle log; _PreExecute resolves the sub-skill's
 * own targets; _PostExecute can turn an aura check into a non-activation. Derived commands read
 * _subSkillTargetInfo and _battleLogData while executing, and they, not this class, add targets to
 * the log.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;
using UnityEngine;

namespace Mana.Model.Battle.Command
{
    public abstract class SubSkillLogicCommandBase : LogicCommandBase
    {
        protected SubSkill _subSkill;
        protected BattleLogData _battleLogData;
        protected BattleTargetInfo _subSkillTargetInfo;
        protected AdditionalSkillParameter _additionalSkillParameter;

        public SubSkillLogicCommandBase(CommandBuildInfo commandBuildInfo, bool withBattleLog = true, bool isUsedTarget = false, bool useTimingId = false)
            : base(commandBuildInfo)
        {
            var subSkillCommandBuildInfo = (SubSkillCommandBuildInfo)commandBuildInfo;
            _subSkill = subSkillCommandBuildInfo.SubSkill;
            _additionalSkillParameter = subSkillCommandBuildInfo.AdditionalSkillParameter;

            // No log is made for aura checks or when the caller passes withBattleLog as false, so
            // derived commands must allow a null _battleLogData.
            _battleLogData = null;
            if (_subSkill.timingType != TimingType.AuraCheck && withBattleLog)
            {
                _battleLogData = BattleLogData.Create(_commandSource, _battleInfo);
            }
        }

        override protected void _PreExecute()
        {
            SkillTarget skillTarget = SkillTargetFactory.Build(_subSkill.targetType);
            // The sub-skill's target type reshapes the command's target info; _PostExecute later
            // relies on this value having been set.
            _subSkillTargetInfo = skillTarget.UpdateBattleTargetInfo(_commandSource, _battleInfo, _battleTargetInfo);
        }
        override protected LogicCommandResultInfo _PostExecute(LogicCommandResultInfo resultInfo)
        {
            // The base post-processing runs first, so an aura-check non-activation replaces its
            // result.
            resultInfo = base._PostExecute(resultInfo);

            // アウラチェック以外の場合はそのまま
            if (_subSkill.timingType != TimingType.AuraCheck)
            {
                return resultInfo;
            }

            // 「アウラ演出IDが有効」かつ、「誘発による起動ではない」場合はそのまま
            if (_subSkill.HasValidAuraAnimationID() && _commandSource.triggeredNum == 0)
            {
                return resultInfo;
            }

            if (!_subSkillTargetInfo.HasAnyTarget())
            {
                // アウラの場合、効果の対象者がいなければ効果が発動できない前提で不発動を返す
                return new LogicCommandResultInfo(false);
            }

            return resultInfo;
        }

        override protected void _AddBattleLogTarget()
        {
            // 各SubSkillごとに、BattleLogの処理が異なる(ダメージの可算など)ため、ここでは何もしないので、
            // SubSkill側のほうで、Totalログが集計しやすいような処理を行う必要がある
        }
    }
}
