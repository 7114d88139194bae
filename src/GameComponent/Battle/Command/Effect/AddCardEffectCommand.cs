/*
 * Plays the hand animation for a card added to a user's hand, choosing the behaviour by the
 * result's add type, and shows hand-full toasts where needed. The constructor copies the values it
 * needs out of AddCardCommandResultData. ViewExecute runs as a coroutine that starts the draw,
 * updates the deck count and then waits for the animation.
 */
using System.Collections;

using Mana.Model.Battle;
using Mana.Model.Battle.Command;

using Mana.Library.Animation;

using BattleCon = Mana.GameComponent.Battle.Controller;

using Mana.GameComponent.Battle.Card;

using Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle.Command.Effect {
	public class AddCardEffectCommand : ViewCommandBase {
		AddCardCommandResultData _resultData;

		uint _userId;
		Model.Card.CardInfo _cardInfo;
		uint _seqId;
		AddCardCommandResultData.AddResultType _addResult;
		uint _damage;
		int _remainingCardNumInLibrary;

		public AddCardEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI) {
			// The cast throws InvalidCastException if a different result type is passed in.
			_resultData = (AddCardCommandResultData)resultData;

			_userId = _resultData.battleTargetInfo.GetSingleTargetUserId();
			_cardInfo = _resultData.AddCardInfo;
			_seqId = _resultData.SeqId;
			_addResult = _resultData.AddResult;
			_remainingCardNumInLibrary = _resultData.RemainingCardNumInLibrary;
		}

		public override IEnumerator ViewExecute() {
			AnimationResult result = null;
			BattleCon.HandCardController handCardController = _battleUI.GetHandCardController();

			switch (_addResult) {
				case AddCardCommandResultData.AddResultType.LimitOverDraw:
					SceneSingleton<BattleCon.BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_TOAST_DRAW_CARD_WHEN_HAND_CARD_FULL");
					result = handCardController.DrawCard(_userId, _cardInfo.ID, _seqId, false);
					break;
				case AddCardCommandResultData.AddResultType.NormalDraw:
					BattleUser user = _resultData.battleInfo.GetUserByUserId(_userId);
					// The count is checked before DrawCard runs, so the toast appears when the
					// self user's hand is already at MAX_HAND_CARD_NUM. The opponent never gets
					// this toast.
					if (_resultData.battleInfo.IsSelfUser(user) && handCardController.GetHandCardListByUserId(_userId).Count == Mana.Model.Config.MAX_HAND_CARD_NUM) {
						SceneSingleton<BattleCon.BattleSceneController>.Instance.ShowAlert("BATTLE_SCENE_TOAST_HAND_CARD_FULL");
					}
					result = handCardController.DrawCard(_userId, _cardInfo.ID, _seqId, true);
					break;
				// No animation starts here, so result stays null and the wait loop below ends at
				// once.
				case AddCardCommandResultData.AddResultType.NoDraw:
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}

			// This update runs for every add type, including NoDraw, and before the wait on the
			// animation.
			_battleUI.GetDeckController().SetRemainNum(_resultData.battleInfo.IsSelfUser(_userId), _remainingCardNumInLibrary);

			while (result != null && !result.IsDone) {
				yield return null;
			}
		}
	}
}
