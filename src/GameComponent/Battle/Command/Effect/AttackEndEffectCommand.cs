/*
 * At the end of an attack, triggers the attack-ended tutorial for the self user and finishes
 * without waiting.
 */
using System.Collections;

using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Common;
using Mana.Model.Tutorial;
using Mana.Model.Card;

namespace Mana.GameComponent.Battle.Command.Effect {
	public class AttackEndEffectCommand : ViewCommandBase {
		BattleInfo _battleInfo;
		uint _callerUserId;
		UserCard _attackerUserCard;

		public AttackEndEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI) {
			AttackTriggerCommandResult attackTriggerCommandResult = (AttackTriggerCommandResult)resultData;
			
			_battleInfo = attackTriggerCommandResult.battleInfo;
			// The caller is the user in the command source, which decides whether the tutorial
			// shows.
			_callerUserId = attackTriggerCommandResult.commandSource.userId;
			_attackerUserCard = attackTriggerCommandResult.AttackerUserCard;
		}

		public override IEnumerator ViewExecute() {
			if (_battleInfo.IsSelfUser(_callerUserId)) {
				// With no attacker card, the tutorial receives card id 0. Opponents' attacks show
				// nothing.
				uint attackerCardId = _attackerUserCard != null ? _attackerUserCard.CardId : 0;
				_battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleUnitAttackEnded, attackerCardId);
			}

			yield break;
		}
	}
}
