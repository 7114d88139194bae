/*
 * Makes the source unit fight every creature in the sub-skill target. Each target takes damage
 * equal to the source unit's power, and the source unit takes the sum of the targets' powers. All
 * of these hits go into one multi-damage command, which is queued for later.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class FightSkillCommand : SubSkillLogicCommandBase
	{
		public FightSkillCommand(CommandBuildInfo commandBuildInfo)
			: base(commandBuildInfo, useTimingId:true)
		{
		}
    	
		protected override LogicCommandResultInfo _Execute()
		{
			Queue<ILogicCommand> newLogicCommandQueue = new Queue<ILogicCommand>();
			
			DamageMultiCommandBuildInfoHelper buildInfoHelper = new DamageMultiCommandBuildInfoHelper(
				_commandSource,
				_battleInfo,
				_subSkillTargetInfo,
				_battleLogData);
			
			BattleTargetInfoIterator iterator = new BattleTargetInfoIterator(_battleInfo);
			
			uint selfUnitDamageValue = 0;
			// Both powers are read before any damage is queued, so the hits do not change the
			// numbers used.
			uint skillTargetDamageValue = _commandSource.userCard.GetCurrentPower();
			
			iterator.ForEachCreatureUserCard(
				_subSkillTargetInfo,
				 (UserCard skillTargetUserCard) => {
					selfUnitDamageValue += skillTargetUserCard.GetCurrentPower();
					buildInfoHelper.Add(skillTargetUserCard, skillTargetDamageValue);
				}
			);
			
			// Example: a source with power 3 against targets with powers 2 and 4 deals 3 to each
			// target and takes 6.
			buildInfoHelper.Add(_commandSource.userCard, selfUnitDamageValue);
			// Every hit is built into a single command, so the whole fight is queued as one unit.
			newLogicCommandQueue.Enqueue(LogicCommandFactory.Build(buildInfoHelper.Build()));
			
			uint returnEffectTimingFieldIndex = 0;
			SubSkillLogicResultData result_data = new SubSkillLogicResultData(
				_commandSource, _battleInfo, _subSkill,
				new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType, 0, 0, 0, false, false),
				null,
				returnEffectTimingFieldIndex,
				_battleLogData);
			LogicCommandResultInfo resultInfo = new LogicCommandResultInfo(result_data, newLogicCommandQueue, false);
			
			return resultInfo;
		}
	}
}
