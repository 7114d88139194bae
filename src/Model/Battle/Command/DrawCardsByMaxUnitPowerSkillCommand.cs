/*
 * For each user in the sub-skill target, finds the highest current power among that user's
 * creature cards. It queues that power divided by two, rounded up, as separate draw commands. A
 * user with no creatures gets a maximum of 0 and draws nothing. The result data records a value of
 * 0, and the draws run after this command returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class DrawCardsByMaxUnitPowerSkillCommand : SubSkillLogicCommandBase
	{
		public DrawCardsByMaxUnitPowerSkillCommand(CommandBuildInfo commandBuildInfo)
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
					List<UserCard> creatureUserCardList = battleUser.GetCreatureUserCards();
					// The empty check comes first because LINQ Max over an empty sequence of a
					// non-nullable type throws.
					uint maxPower = creatureUserCardList.Count > 0 ? creatureUserCardList.Max<UserCard, uint>(creature => creature.GetCurrentPower()) : 0;
					// Halving is done in double so that Ceiling can round up. Power 5 gives 2.5
					// and so 3 draws, power 4 gives 2, and power 1 gives 1.
					int drawNum = (int)Math.Ceiling(((double)maxPower) / 2);
					for(int i = 0; i < drawNum; i++){
						DrawCardCommandBuildInfo drawCommangInfo = new DrawCardCommandBuildInfo(
						_commandSource,
						_battleInfo,
						new BattleTargetInfo(_subSkillTargetInfo.ActionUserId, battleUser.UserId), 
						true,
						_battleLogData);
						newLogicCommandQueue.Enqueue(LogicCommandFactory.Build(drawCommangInfo));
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
