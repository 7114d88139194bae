/*
 * Uses the caller's current mana as the value a shared do-action helper acts on. The constructor
 * builds the helper from argList indices 0, 1 and 2, which give the action type, operate type and
 * operate value. Execution and battle-log targeting both delegate to that helper.
 */
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithRemainingManaSkillCommand : SubSkillLogicCommandBase
	{
		/// <summary>
		/// Named positions in _subSkill.argList. The enum is cast to int on every access.
		/// </summary>
		private enum _ArgListIndexMap {
			DoActionType	= 0,
			OperateType		= 1,
			OperateValue	= 2,
		}
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithRemainingManaSkillCommand(CommandBuildInfo commandBuildInfo) 
			: base(commandBuildInfo, useTimingId:true)
		{
			_logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill,
				_battleLogData, _battleLogTargetList,
				_subSkill.argList[(int)_ArgListIndexMap.DoActionType],
				_subSkill.argList[(int)_ArgListIndexMap.OperateType],
				_subSkill.argList[(int)_ArgListIndexMap.OperateValue]);
		}
		
		protected override LogicCommandResultInfo _Execute ()
		{
			// Mana is read when _Execute runs, not at construction, so the value is the caller's
			// mana at execution time.
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:_callerUser.CurrentMana,
				additionalValue:0);
		}
		
		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
	}
}
