/*
 * Takes the number that LogicCommandUtilTerrain reports for the element type in argument 1, on the
 * field side chosen by argument 0. It hands that number to a shared do-action helper. The helper
 * is built once in the constructor with argument 4 as action type, argument 3 as operate type and
 * argument 2 as operate value. Battle-log targets are added through the same helper.
 */
using System;
using static Mana.Model.Config;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DoActionWithTerrainNumSkillCommand : SubSkillLogicCommandBase
	{
		private enum _OperateType
		{
			Divide		= 1,
			Multiple	= 2
		}
		
		/// <summary>
		/// In this layout the value sits at index 2 and the operate type at index 3. The
		/// constructor therefore passes index 3 before index 2 to match the helper's parameter
		/// order.
		/// </summary>
		private const int _TARGET_FIELD_USER_TYPE_INDEX = 0;
		private const int _TARGET_ELEMENT_TYPE_INDEX = 1;
		private const int _VALUE_INDEX = 2;
		private const int _OPERATE_TYPE_INDEX = 3;
		private const int _DO_ACTION_TYPE_INDEX = 4;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithTerrainNumSkillCommand(CommandBuildInfo commandBuildInfo) 
			: base(commandBuildInfo, useTimingId:true)
		{
			_logicCommandUtilDoAction = new LogicCommandUtilDoAction(_battleInfo, _commandSource, _subSkill,
				_battleLogData, _battleLogTargetList,
				_subSkill.argList[_DO_ACTION_TYPE_INDEX],
				_subSkill.argList[_OPERATE_TYPE_INDEX],
				_subSkill.argList[_VALUE_INDEX]);
		}
		
		protected override LogicCommandResultInfo _Execute ()
		{
			int targetUserTypeIndex = _subSkill.argList[_TARGET_FIELD_USER_TYPE_INDEX];
			// The field side is validated against TargetFieldUserType before the cast.
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(TargetFieldUserType), (TargetFieldUserType)targetUserTypeIndex),
				ErrorCode.INVALID_PARAMETERS, "Not implemented TargetFieldUserType:" + targetUserTypeIndex);
			TargetFieldUserType targetFieldUserType = (TargetFieldUserType)targetUserTypeIndex;
			
			int targetElementTypeValue = _subSkill.argList[_TARGET_ELEMENT_TYPE_INDEX];
			
			// A new terrain helper is built on each execution, bound to the element type read just
			// above.
			LogicCommandUtilTerrain logicCommandUtilTerrain = new LogicCommandUtilTerrain(
				_battleInfo, _commandSource, targetElementTypeValue);
			
			int targetCardValue = logicCommandUtilTerrain.GetTargetElementTypeNum(targetFieldUserType);
			
			
			// additionalValue is fixed at 0; only the terrain count is passed.
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo, targetCardValue:targetCardValue, additionalValue:0);
			
		}
		
		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
		
	
	}
}
