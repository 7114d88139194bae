/*
 * For every user in the sub-skill target, queues the number of draw commands given by argument 0.
 * It records that number as the first value in the result data. Each draw is its own command,
 * aimed from the acting user at the drawing user, and runs after this command returns.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DrawCardSkillCommand : SubSkillLogicCommandBase
	{
	
		public DrawCardSkillCommand(CommandBuildInfo commandBuildInfo)
			: base(commandBuildInfo, useTimingId:true)
		{
		}
    	
		protected override LogicCommandResultInfo _Execute ()
		{
			MANA_ASSERT.IsNotNull(
				_subSkill.argList[0],
				0);
			
			int numDraw = _subSkill.argList[0];
			
			Queue<ILogicCommand> newLogicCommandQueue = new Queue<ILogicCommand>();
			
			BattleTargetInfoIterator battleTargetInfoIterator = 
				new BattleTargetInfoIterator(_battleInfo);
			battleTargetInfoIterator.ForEachBattleUser(
				_subSkillTargetInfo,
				(BattleUser battleUser) => {
					// A count of 0 or less queues nothing for any user.
					for(int i = 0; i < numDraw; i++){
						DrawCardCommandBuildInfo drawCommangInfo = new DrawCardCommandBuildInfo(
						_commandSource,
						_battleInfo,
						new BattleTargetInfo(_subSkillTargetInfo.ActionUserId, battleUser.UserId), 
						true,
						_battleLogData);
						newLogicCommandQueue.Enqueue(
						LogicCommandFactory.Build(drawCommangInfo));
					}
				}
			);
				
			uint returnEffectTimingFieldIndex = 0;
			LogicResultDataBase result_data = new SubSkillLogicResultData(
								_commandSource,
								_battleInfo,
								_subSkill,
								new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, numDraw, 0, 0, false, false),
								null,
								returnEffectTimingFieldIndex,
								_battleLogData);
			LogicCommandResultInfo resultInfo = new LogicCommandResultInfo(result_data, newLogicCommandQueue, false);
			
			return resultInfo;
		}
	}
}
