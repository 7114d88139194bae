/*
 * Makes the sub-skill's single target card fight a group. The group is resolved from the skill
 * target type in argument 0, with that card's FieldIndex passed in. Each group member takes damage
 * equal to the chosen card's power, and the chosen card takes the sum of the group's powers, all
 * in one multi-damage command. An empty group returns a failed result and queues nothing.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class FightSpellSkillCommand : SubSkillLogicCommandBase
	{
		private const int _FIGHT_TARGET_TYPE_INDEX = 0;
		
		public FightSpellSkillCommand(CommandBuildInfo commandBuildInfo)
			: base(commandBuildInfo, useTimingId:true)
		{
		}
    	
		protected override LogicCommandResultInfo _Execute()
		{
			// The single target is cast to UserCard, and its power is read once here, before any
			// damage.
			UserCard fightTargetCard = (UserCard)_subSkillTargetInfo.GetSingleTarget(_battleInfo);
			uint skillTargetDamageValue = fightTargetCard.GetCurrentPower();
			
			Queue<ILogicCommand> newLogicCommandQueue = new Queue<ILogicCommand>();
			
			SkillTarget skillTarget = SkillTargetFactory.Build(_subSkill.argList[_FIGHT_TARGET_TYPE_INDEX]);
			BattleTargetInfo updatedTargetInfo = skillTarget.UpdateBattleTargetInfo(
				_commandSource, _battleInfo, null, fightTargetCard.FieldIndex);
			// When no field index resolves, the command stops before building any damage.
			if(updatedTargetInfo.GetTargetFieldIndexNum() == 0){
				return new LogicCommandResultInfo(false);
			}
			
			DamageMultiCommandBuildInfoHelper buildInfoHelper = new DamageMultiCommandBuildInfoHelper(
				_commandSource,
				_battleInfo,
				updatedTargetInfo,
				_battleLogData);
			
			BattleTargetInfoIterator iterator = new BattleTargetInfoIterator(_battleInfo);
			
			uint selfUnitDamageValue = 0;
			
			iterator.ForEachCreatureUserCard(
				updatedTargetInfo,
				 (UserCard skillTargetUserCard) => {
					selfUnitDamageValue += skillTargetUserCard.GetCurrentPower();
					buildInfoHelper.Add(skillTargetUserCard, skillTargetDamageValue);
				}
			);
			
			// Example: a chosen card with power 5 against a group with powers 1 and 2 deals 5 to
			// each of those two and takes 3.
			buildInfoHelper.Add(fightTargetCard, selfUnitDamageValue);
			newLogicCommandQueue.Enqueue(LogicCommandFactory.Build(buildInfoHelper.Build()));
			
			uint returnEffectTimingFieldIndex = 0;
			SubSkillLogicResultData result_data = new SubSkillLogicResultData(
				_commandSource, _battleInfo, _subSkill,
				new TargetValueSet(updatedTargetInfo, _subSkill.skillType, 0, 0, 0, false, false),
				null,
				returnEffectTimingFieldIndex,
				_battleLogData);
			LogicCommandResultInfo resultInfo = new LogicCommandResultInfo(result_data, newLogicCommandQueue, false);
			
			return resultInfo;
		}
	}
}
