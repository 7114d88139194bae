/*
 * Finds the highest current power among the acting user's creatures and queues one multi-target
 * child command on the sub-skill targets that either deals that much damage or heals that much.
 * Argument 0 selects damage when it is 1; any other value heals.
 */
using System.Collections.Generic;
using System.Linq;


using Mana.Repository;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Model.Card;
using Mana.Model.Card.Ability;

namespace Mana.Model.Battle.Command
{
	public class ChangeLifeByMaxUnitPowerSkillCommand : SubSkillLogicCommandBase
	{
		private static readonly int _PARAM_TYPE_INDEX = 0;

		public enum ParamType
		{
			Damage = 1,
			Heal,
		}

		public ChangeLifeByMaxUnitPowerSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
		{
		}
		
		protected override LogicCommandResultInfo _Execute()
		{
			var childQueue = new Queue<ILogicCommand>();

			var actionUser = _battleInfo.GetUserByUserId(_subSkillTargetInfo.ActionUserId);
			var creatureList = actionUser.GetCreatureUserCards();
			// LINQ Max throws on an empty sequence, so the count check makes an empty field yield
			// 0 instead.
			var maxPower = creatureList.Count > 0 ? creatureList.Max(creature => creature.GetCurrentPower()) : 0;
			var paramType = (ParamType)_subSkill.argList[_PARAM_TYPE_INDEX];
			// Only the value 1 takes this branch. A 0, a 2 or any unknown value falls through to
			// the heal branch.
			if (paramType == ParamType.Damage)
			{
				var info = new DamageMultiCommandBuildInfo(
					_commandSource,
					_battleInfo,
					_subSkillTargetInfo,
					_battleLogData,
					maxPower,
					maxPower);
				
				childQueue.Enqueue(LogicCommandFactory.Build(info));
			}
			else
			{
				var info = new HealMultiCommandBuildInfo(
					_commandSource,
					_battleInfo,
					_subSkillTargetInfo,
					_battleLogData,
					maxPower,
					maxPower,
					true);
				
				childQueue.Enqueue(LogicCommandFactory.Build(info));
			}
			
			var logicResultData = new SubSkillLogicResultData(_commandSource, _battleInfo, _subSkill, new TargetValueSet(_subSkillTargetInfo, _subSkill.skillType), null, 0, _battleLogData);
			return new LogicCommandResultInfo(logicResultData, childQueue);
		}
	}
}
