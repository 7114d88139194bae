/*
 * Shows a card added to a user's hand from outside the deck. The result data gives the user, card
 * id, sequential id and whether the card was actually added. ViewExecute hands these to
 * AddCardExceptDeck and waits for its animation.
 */
using System.Collections;

using Mana.Model.Battle;
using Mana.Model.Battle.Command;

using Mana.Library.Animation;

using BattleCon = Mana.GameComponent.Battle.Controller;

using Mana.GameComponent.Battle.Card;

using BattleSceneController = Mana.GameComponent.Battle.Controller.BattleSceneController;

using Mana.GameComponent.Common;
using Mana.Model.Tutorial;
using Mana.Model.Card;

namespace Mana.GameComponent.Battle.Command.Effect {
	public class AddExternalCardEffectCommand : ViewCommandBase {
		AddExternalCardCommandResultData _resultData;

		uint _userId;
		uint _cardId;
		uint _seqId;
		bool _isCardAdded;

		public AddExternalCardEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI) {
			_resultData = (AddExternalCardCommandResultData)resultData;

			_userId = _resultData.battleTargetInfo.GetSingleTargetUserId();
			_cardId = _resultData.CardId;
			_seqId = _resultData.SeqId;
			_isCardAdded = _resultData.IsCardAdded;
		}

		public override IEnumerator ViewExecute() {
			BattleUser user = _resultData.battleInfo.GetUserByUserId(_userId);

			BattleCon.HandCardController handCardController = _battleUI.GetHandCardController();
			// When the card was not added, a hand-full toast shows, yet AddCardExceptDeck still
			// runs and receives false.
			if (!_isCardAdded) {
				BattleSceneController.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_CARD_WHEN_HAND_CARD_FULL");
            }
			
			AnimationResult result = handCardController.AddCardExceptDeck(_userId, _cardId, _isCardAdded, _seqId);
			// A null result skips the wait.
			while (result != null && !result.IsDone) {
				yield return null;
			}
		}
	}
}
