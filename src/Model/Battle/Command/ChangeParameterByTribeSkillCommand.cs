/*
 * Counts the creatures whose tribe matches one of up to two tribe IDs, on the acting user's side,
 * the opponent's side or both, as selected by argument 0. It multiplies argument 1 by that count
 * and uses the same product for both the power and the life gain. _PreExecute stores these amounts
 * before calling base._PreExecute, and _BuildPassiveAbility reads them to make a
 * ChangeParameterAbility for a target card.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card.Ability;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// 「指定種族のユニット数に応じてパワー/ライフ上昇」を行うスキルのコマンドです.
	/// </summary>
    public class ChangeParameterByTribeSkillCommand : GivePassiveAbilitySkillCommand
    {
		public enum ParamType
		{
			Both = 1,
			Self,
			Opponent,
		}
		
		private static readonly int _REFERENCE_INDEX = 0;
		private static readonly int _ADD_PARAM_INDEX = 1;
		private static readonly int _TRIBE_INDEX1 = 2;
		private static readonly int _TRIBE_INDEX2 = 3;

		private int _addPower;
		private int _addLife;

        public ChangeParameterByTribeSkillCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
		}

        protected override void _PreExecute()
        {
			var actionUser = _battleInfo.GetUserByUserId(_commandSource.userId);
			var opponentUser = _battleInfo.GetOpponentBattleUserOf(_commandSource.userId);
			var actionSideCreatures = actionUser.GetCreatureUserCards();
			var opponentSideCreatures = opponentUser.GetCreatureUserCards();
			var targetTribeIds = new List<uint>();
			// Tribe arguments of 0 or less are ignored, so a skill can name one tribe and leave
			// the second slot empty.
			if (_subSkill.argList[_TRIBE_INDEX1] > 0)
			{
				targetTribeIds.Add((uint)_subSkill.argList[_TRIBE_INDEX1]);
			}
			if (_subSkill.argList[_TRIBE_INDEX2] > 0)
			{
				targetTribeIds.Add((uint)_subSkill.argList[_TRIBE_INDEX2]);
			}
			var actionSideNum = actionSideCreatures.Count > 0
			                  ? actionSideCreatures.Count(creature => targetTribeIds.Contains(creature.CardInfo.TribeId))
			                  : 0;
			var opponentSideNum = opponentSideCreatures.Count > 0 
			                    ? opponentSideCreatures.Count(creature => targetTribeIds.Contains(creature.CardInfo.TribeId))
			                    : 0;
			var totalCount = 0;
			// A reference value outside 1 to 3 matches no case and leaves the count at 0, so the
			// gains become 0.
			var paramType = (ParamType)_subSkill.argList[_REFERENCE_INDEX];
			switch (paramType)
			{
				case ParamType.Both:
					totalCount = actionSideNum + opponentSideNum;
					break;
				case ParamType.Self:
					totalCount = actionSideNum;
					break;
				case ParamType.Opponent:
					totalCount = opponentSideNum;
					break;
			}
			
			// For example, with argument 1 set to 2, reference type Both, two matching own
			// creatures and one matching opponent creature, the gain is +6 power and +6 life.
			_addPower = _subSkill.argList[_ADD_PARAM_INDEX] * totalCount;
			_addLife = _subSkill.argList[_ADD_PARAM_INDEX] * totalCount;
			
            base._PreExecute();
		}

		protected override UserCardPassiveAbility _BuildPassiveAbility(UserCard targetUserCard)
		{
			var abilityInfo = new ChangeParameterAbilityInfo(_callerUserId, _subSkill, targetUserCard, _commandSource, _addPower, _addLife);
			return new ChangeParameterAbility(abilityInfo);
		}
	}
}
