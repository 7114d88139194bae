using System.Collections.Generic;
using Mana.Model.Battle.Command.FollowingSkillAdditionalInfo;
using Mana.Model.Battle.Skill;
using Mana.Model.Battle.Skill.AdditionalSkillParameter;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Uses a skill (a card's instant effect, a trigger ability, a guardian power): reports the
    /// skill to the view, then runs one command per sub skill, in the skill's order.
    /// </summary>
    public class SkillLogicCommand : LogicCommandBase
    {
        private readonly BattleSkill _skill;
        private readonly FollowingSkillAdditionalInfoBase _followingSkillAdditionalInfo;
        private readonly AdditionalSkillParameter _additionalSkillParameter;

        public SkillLogicCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            var buildInfo = (SkillCommandBuildInfo)commandBuildInfo;
            _skill = buildInfo.Skill;
            _followingSkillAdditionalInfo = buildInfo.FollowingSkillAdditionalInfo;
            _additionalSkillParameter = buildInfo.AdditionalSkillParameter;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var resultQueue = new Queue<LogicResultDataBase>();
            resultQueue.Enqueue(new SkillLogicResultData(_commandSource, _battleInfo, _battleTargetInfo, _skill));
            Queue<ILogicCommand> subSkillCommandQueue = SubSkillLogicCommandFactory.Build(
                _commandSource,
                _battleInfo,
                _battleTargetInfo,
                _skill,
                _groupId,
                _followingSkillAdditionalInfo,
                _additionalSkillParameter);
            return new LogicCommandResultInfo(resultQueue, subSkillCommandQueue);
        }
    }
}
