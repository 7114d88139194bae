/*
 * Picks a random amount between two bounds from the argument list. It then queues one drain
 * command built from that amount, the sub-skill targets, and a target info pointing at the acting
 * user. The result data lists the sub-skill targets as the subject and the acting user's target
 * info as the second set, both with zero values. The queued command carries out the drain after
 * this command returns.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DrainSkillCommand : SubSkillLogicCommandBase
	{
		private const int _MIN_DRAIN_VALUE_INDEX = 0;
		private const int _MAX_DRAIN_VALUE_INDEX = 1;
		
		public DrainSkillCommand(CommandBuildInfo commandBuildInfo)
			: base(commandBuildInfo, useTimingId:true)
		{
		}
    	
		protected override LogicCommandResultInfo _Execute()
		{
			// The upper argument is the maximum plus 1, following Next's exclusive upper bound, so
			// bounds 2 and 4 give 2, 3 or 4.
			uint randomResult = (uint)(_battleInfo.InternalRandom.Next(_subSkill.argList[_MIN_DRAIN_VALUE_INDEX], _subSkill.argList[_MAX_DRAIN_VALUE_INDEX] + 1));
			
			Queue<ILogicCommand> newLogicCommandQueue = new Queue<ILogicCommand>();
			// Built with the acting user's id in both positions.
			BattleTargetInfo processTargetInfo = new BattleTargetInfo(_subSkillTargetInfo.ActionUserId, _subSkillTargetInfo.ActionUserId);
			// The same random amount is passed twice into the build info.
			DrainMultiCommandBuildInfo drainMultiCommandBuildInfo = new DrainMultiCommandBuildInfo(_commandSource, _battleInfo, _subSkillTargetInfo, processTargetInfo, _battleLogData, randomResult, randomResult);
			newLogicCommandQueue.Enqueue( LogicCommandFactory.Build(drainMultiCommandBuildInfo) );
			
			TargetValueSet subjectTargetValueSet = new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false);
			TargetValueSet damageTargetValueSet = new TargetValueSet(processTargetInfo, SkillType.Undef, 0, 0, 0, false, false);
			
			uint returnEffectTimingFieldIndex = 0;
			SubSkillLogicResultData draw_result_data = new SubSkillLogicResultData(
								_commandSource, _battleInfo, _subSkill, subjectTargetValueSet,
								damageTargetValueSet,
								returnEffectTimingFieldIndex,
								_battleLogData);
			LogicCommandResultInfo resultInfo = new LogicCommandResultInfo(draw_result_data, newLogicCommandQueue, false);
			
			return resultInfo;
		}
	}
}
