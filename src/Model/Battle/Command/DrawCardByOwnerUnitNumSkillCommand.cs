/*
 * For each user in the sub-skill target, queues one draw command per creature card that user has,
 * so each user draws as many cards as they have creatures. The creatures are counted when _Execute
 * runs. The draws run later, when the returned queue is processed. The result data records a value
 * of 0 and no second target set.
 */
using System.Collections.Generic;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DrawCardByOwnerUnitNumSkillCommand : SubSkillLogicCommandBase
	{
	
		public DrawCardByOwnerUnitNumSkillCommand(CommandBuildInfo commandBuildInfo)
			: base(commandBuildInfo, useTimingId:true)
		{
		}
    	
		protected override LogicCommandResultInfo _Execute ()
		{
			Queue<ILogicCommand> newLogicCommandQueue = new Queue<ILogicCommand>();
			
			BattleTargetInfoIterator battleTargetInfoIterator = 
				new BattleTargetInfoIterator(_battleInfo);
			battleTargetInfoIterator.ForEachBattleUser(
				_subSkillTargetInfo,
				(BattleUser battleUser) => {
					// The count is taken before any draw is queued. For example, 3 creatures queue
					// 3 draw commands for that user. A user with no creatures gets none.
					int creatureCardsNum = battleUser.GetCreatureUserCards().Count;
					for(int i = 0; i < creatureCardsNum; i++){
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
								new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false),
								null,
								returnEffectTimingFieldIndex,
								_battleLogData);
			LogicCommandResultInfo resultInfo = new LogicCommandResultInfo(result_data, newLogicCommandQueue, false);
			
			return resultInfo;
		}
	}
}
