/*
 * Counts the creature cards on the caller's side, the opponent's side or both. It can keep only
 * the cards whose tribe id matches one of up to two ids from the argument list, and passes that
 * count to a shared do-action helper. _Execute collects the non-zero tribe ids.
 * _GetTargetTribeIdNum gathers the creature list for the chosen side and counts the matches.
 * Battle-log targets go through the helper.
 */
using System;
using System.Collections.Generic;
using static Mana.Model.Config;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Battle.Skill;
using System.Linq;


namespace Mana.Model.Battle.Command
{
	public class DoActionWithTribeNumSkillCommand : SubSkillLogicCommandBase
	{
		private enum _TargetFieldUserType
		{
			Self				= 1,
			Opponent			= 2,
			Both				= 3,
		}

		private const int _TARGET_FIELD_USER_TYPE_INDEX = 0;
		private const int _TARGET_TRIBE_ID_INDEX0 = 1;
		private const int _TARGET_TRIBE_ID_INDEX1 = 2;
		private const int _DO_ACTION_TYPE_INDEX = 3;
		
		private LogicCommandUtilDoAction _logicCommandUtilDoAction;
		public DoActionWithTribeNumSkillCommand(CommandBuildInfo commandBuildInfo) 
			: base(commandBuildInfo, useTimingId:true)
		{
			// Operate type and operate value are fixed at 0 here, so argList indices 1 and 2 can
			// serve as tribe ids. Only the action type at index 3 comes from data.
			_logicCommandUtilDoAction = new LogicCommandUtilDoAction(
				_battleInfo,
				_commandSource,
				_subSkill,
				_battleLogData,
				_battleLogTargetList,
				_subSkill.argList[_DO_ACTION_TYPE_INDEX],
				0,
				0);
		}
		
		protected override LogicCommandResultInfo _Execute ()
		{
			int targetUserTypeValue = _subSkill.argList[_TARGET_FIELD_USER_TYPE_INDEX];
			MANA_ASSERT.Assert(
				Enum.IsDefined(typeof(_TargetFieldUserType), (_TargetFieldUserType)targetUserTypeValue),
				ErrorCode.INVALID_PARAMETERS, "Not implemented _TargetFieldUserType:" + targetUserTypeValue);
			_TargetFieldUserType targetTargetFieldUserType = (_TargetFieldUserType)targetUserTypeValue;
			
			List<uint> targetTribeIdList = new List<uint>();
			// A tribe id of 0 means the slot is unused, so zero, one or two ids end up in the
			// filter list.
			uint targetTribeId0 = (uint)_subSkill.argList[_TARGET_TRIBE_ID_INDEX0];
			if (targetTribeId0 > 0)
			{
				targetTribeIdList.Add(targetTribeId0);
			}
			uint targetTribeId1 = (uint)_subSkill.argList[_TARGET_TRIBE_ID_INDEX1];
			if (targetTribeId1 > 0)
			{
				targetTribeIdList.Add(targetTribeId1);
			}
			
			int targetTribeIdNum = _GetTargetTribeIdNum(targetTargetFieldUserType, targetTribeIdList);
			
			return _logicCommandUtilDoAction.DoAction(
				_subSkillTargetInfo,
				targetCardValue:targetTribeIdNum,
				additionalValue:0);
		}
		
		private int _GetTargetTribeIdNum(_TargetFieldUserType targetFieldUserType, List<uint> tribeIdList)
		{
			List<UserCard> targetUserCardList = null;
			
			switch (targetFieldUserType)
			{
			case _TargetFieldUserType.Self:
				BattleUser selfUser = _battleInfo.GetUserByUserId(_commandSource.userId);
				targetUserCardList = selfUser.GetCreatureUserCards();
				break;
			case _TargetFieldUserType.Opponent:
				BattleUser opponentUser = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
				targetUserCardList = opponentUser.GetCreatureUserCards();
				break;
			case _TargetFieldUserType.Both:
				// For Both, the opponent's creature cards are appended to the list obtained for
				// the caller, and that combined list is counted.
				BattleUser selfUserOnBarthTardet = _battleInfo.GetUserByUserId(_commandSource.userId);
				targetUserCardList = selfUserOnBarthTardet.GetCreatureUserCards();
				BattleUser opponentUserOnBarthTardet = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
				targetUserCardList.AddRange(opponentUserOnBarthTardet.GetCreatureUserCards());
				break;
			default:
				MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "Not implemented _TargetFieldUserType:" + targetFieldUserType);
				break;
			}
			
			// With no tribe ids, every creature counts. Example: creatures with tribe ids 1, 2 and
			// 2 give 3 with no filter, 2 for ids {2}, and 3 for ids {1, 2}.
			if (tribeIdList.Count == 0)
			{
				return targetUserCardList.Count;
			}
			
			// Each card is counted at most once, even if both slots hold the same id, because
			// Contains is tested once per card.
			return targetUserCardList.Count(creatureUserCard => tribeIdList.Contains(creatureUserCard.CardInfo.TribeId));
		}

		protected override void _AddBattleLogTarget ()
		{
			_logicCommandUtilDoAction.AddBattleLogTarget(_subSkillTargetInfo);
		}
	}
}
