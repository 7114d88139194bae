/*
 * Animates an increase of a user's maximum mana and then writes the new value into the mana texts,
 * in that order.
 */
using System;
using System.Collections;

using Mana.Model.Battle;
using Mana.Model.Battle.Command;

using Mana.Library.Animation;

using BattleCon = Mana.GameComponent.Battle.Controller;

using Mana.GameComponent.Battle.Card;
using Mana.GameComponent.Common;

using UI = UnityEngine.UI;
using Object = UnityEngine.Object;

using Mana.Model.Tutorial;
using M = Mana.Model;

namespace Mana.GameComponent.Battle.Command.Effect {
	public class AddMaxManaEffectCommand : ViewCommandBase {
		const int _ADD_MAX_MANA_INDEX = 0;

		uint _targetUserId;
		int _beforeMaxMana;
		int _afterMaxMana;

		public AddMaxManaEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI) {
			var addMaxManaResult = (AddMaxManaCommandResultData)resultData;

			_targetUserId = addMaxManaResult.battleTargetInfo.GetSingleTargetUserId();
			_beforeMaxMana = addMaxManaResult.BeforeMaxMana;
			_afterMaxMana = addMaxManaResult.AfterMaxMana;
		}

		public override IEnumerator ViewExecute() {
			BattleCon.ManaController manaController = _battleUI.GetManaController();

			// Only the after value is passed. The animation starts here and is tracked through the
			// controller's CurrentState.
			manaController.AddMaxManaAnimation(_targetUserId, _afterMaxMana);

			// Polls each frame. If the state is not Playing right after the call, the loop is
			// skipped and the texts update at once.
			while (manaController.CurrentState == BattleCon.ManaController.AnimationState.Playing) {
				yield return null;
			}

			manaController.UpdateMaxManaTexts(_targetUserId, _afterMaxMana);
		}
	}
}
