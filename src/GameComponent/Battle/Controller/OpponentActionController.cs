/*
 * Mirrors the opponent's live actions on screen: as each opponent step arrives, it highlights the
 * hand card or field card being touched, moves a guide pointer onto it and presses or releases the
 * guardian power. One State value plus the current hand card and current field card record what is
 * in progress. Handlers compare incoming events against them, so mismatched events are dropped,
 * and TurnEnd unwinds whatever is still open. Initialize must run first, because the handlers read
 * the battle info and battle UI it stores; it also starts hiding both pointers.
 */
using System.Linq;

using UnityEngine;

using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.UI.Field;

namespace Mana.GameComponent.Battle.Controller {
	public class OpponentActionController : GameBehaviour {
		[SerializeField]
		private GuardianPower _guardianPower;
		[SerializeField]
		private AnimatorHandler _handSelectGuideAnimatorHandler;
		[SerializeField]
		private AnimatorHandler _fieldSelectGuideAnimatorHandler;

		private enum AnimationTrigger {
			Start,
			End,
		}

		private enum State {
			Idle,
			OnSelected,
			OnDropped,
			OnMoveStarted,
			OnMoveEnded,
			OnReturned,
			ReturnCardToHand,
			OnChooseTargetStarted,
			OnGuardianPowerPointerDown,
			OnGuardianPowerPointerUp,
			OnCellPointerDown,
		}

		private BattleInfo _battleInfo;
		private BattleUI _battleUI;

		/// <summary>
		/// Which opponent step is in progress; the hide callbacks read it when their End animation
		/// finishes, so a pointer is deactivated only if nothing new started in the meantime.
		/// </summary>
		private State _state = State.Idle;
		private HandCard _currentHandCard;
		private FieldCard _currentFieldCard;

		public OpponentActionController() {}

		public void Initialize(BattleInfo battleInfo, BattleUI battleUI) {
			this._battleInfo = battleInfo;
			this._battleUI = battleUI;
			_HideFieldCardActionPointer();
			_HideHandCardActionPointer();
		}

		/// <summary>
		/// Finds the opponent's hand card by sequential id; if none matches, the first card in that
		/// user's hand is used instead, so the highlight still lands on a card. An empty hand makes
		/// First throw InvalidOperationException.
		/// </summary>
		private HandCard _GetHandCard(uint cardUsedUserId, uint sequentialCardId) {
			var handCardController = _battleUI.GetHandCardController();
			var handCardList = handCardController.GetHandCardListByUserId(cardUsedUserId);
			var handCard = handCardList.FirstOrDefault(card => card.GetSequentialId() == sequentialCardId);
			if (handCard == null) {
				handCard = handCardList.First();
			}
			return handCard;
		}
        
		/// <summary>
		/// Closes any opponent action left open at turn end: releases a pressed guardian power,
		/// detaches a hand card only if it was selected or being dragged, and clears a field card
		/// selection, then forces Idle.
		/// </summary>
		public void TurnEnd() {
			if (_state == State.OnGuardianPowerPointerDown){
				_guardianPower.OnOpponentPointerUp();
			}
			if (_currentHandCard != null) {
				if (_state == State.OnSelected) {
					_currentHandCard.OnOpponentActionDetach();
				} else if (_state == State.OnMoveStarted) {
					_currentHandCard.OnOpponentActionDetach();
				}
				_currentHandCard = null;
				_HideHandCardActionPointer();
			}
			if (_currentFieldCard != null) {
				if (_state == State.OnCellPointerDown) {
					this.OnFieldCardDeselected();
				}
				_currentFieldCard = null;
				_HideFieldCardActionPointer();
			}

			_state = State.Idle;
		}
        
		/// <summary>
		/// A new selection replaces the old one: the previous card is detached before the new one
		/// is touched, so at most one hand card shows the opponent's touch.
		/// </summary>
		public void OnHandCardSelected(uint cardUsedUserId, uint sequentialCardId) {
			if (_currentHandCard != null) {
				_currentHandCard.OnOpponentActionDetach();
			}
			_currentHandCard = _GetHandCard(cardUsedUserId, sequentialCardId);
			_currentHandCard.OnOpponentActionTouch();
			_ShowHandCardActionPointer(_currentHandCard.CachedTransform.localPosition);
			_state = State.OnSelected;
		}

		public void OnHandCardDropped(uint cardUsedUserId, uint sequentialCardId) {
		}

		/// <summary>
		/// Ignored unless the event names the card already selected; the pointer is hidden while
		/// that card is dragged.
		/// </summary>
		public void OnHandCardMoveStarted(uint cardUsedUserId, uint sequentialCardId) {
			var handCard = _GetHandCard(cardUsedUserId, sequentialCardId);
			if (handCard == _currentHandCard) {
				_currentHandCard.OnOpponentActionDrag();
				_HideHandCardActionPointer();
				_state = State.OnMoveStarted;
			}
		}

		/// <summary>
		/// Only a drag started through OnHandCardMoveStarted ends here; in any other state the card
		/// is left as it is.
		/// </summary>
		public void OnHandCardMoveEnded(uint cardUsedUserId, uint sequentialCardId) {
			var handCard = _GetHandCard(cardUsedUserId, sequentialCardId);
			if (handCard == _currentHandCard && State.OnMoveStarted == _state) {
				_currentHandCard.OnOpponentActionDetach();
				_HideHandCardActionPointer();
				_currentHandCard = null;
				_state = State.Idle;
			}
		}

		/// <summary>
		/// Unlike OnHandCardMoveEnded, this clears the current card in any state, as long as the
		/// event names that same card.
		/// </summary>
		public void OnHandCardReturned(uint cardUsedUserId, uint sequentialCardId, bool isMove) {
			var handCard = _GetHandCard(cardUsedUserId, sequentialCardId);
			if (handCard == _currentHandCard) {
				_currentHandCard.OnOpponentActionDetach();
				_HideHandCardActionPointer();
				_currentHandCard = null;
				_state = State.Idle;
			}
		}

		public void ReturnCardToHand(uint cardUsedUserId, uint sequentialCardId) {

		}

		public void OnGuardianPowerPointerDown() {
			_guardianPower.OnOpponentPointerDown();
			_state = State.OnGuardianPowerPointerDown;
		}
        
		public void OnGuardianPowerPointerUp() {
			_guardianPower.OnOpponentPointerUp();
			_state = State.Idle;
		}

		/// <summary>
		/// Events from the local user are ignored. Any earlier field selection is cleared first, so
		/// a failed lookup leaves nothing selected. A creature card at the index is preferred, and
		/// the terrain card is tried only when no creature is there.
		/// </summary>
		public void OnFieldCardPointerDown(uint userId, uint targetUserId, uint fieldIndex) {
			if (this._battleInfo.IsSelfUser(userId)) { return; }
			this.OnFieldCardDeselected();
			var targetBattleUser = this._battleInfo.GetUserByUserId(targetUserId);
			var userCard = targetBattleUser.GetCreatureUserCardByFieldIndex(fieldIndex);
			if (userCard == null) {
				userCard = targetBattleUser.GetTerrainUserCardByFieldIndex(fieldIndex);
			}
			if (userCard == null) {
				return;
			}
			var fieldCard = this._battleUI.GetFieldCardController().GetFieldCardByUserCard(userCard);
			if (fieldCard == null) {
				return;
			}
			this._state = State.OnCellPointerDown;
			this._currentFieldCard = fieldCard;
			this._ShowFieldCardActionPointer(fieldCard.CachedTransform.localPosition);
		}

		public void OnFieldCardPointerUp(uint userId, uint targetUserId, uint fieldIndex) {
			this.OnFieldCardDeselected();
		}

		public void OnFieldCardDeselected() {
			if (this._currentFieldCard == null) { return; }
			this._currentFieldCard = null;
			this._state = State.Idle;
			this._HideFieldCardActionPointer();
		}

		private void _ShowHandCardActionPointer(Vector3 targetPosition) {
			// The pointer sits 150 units above the card in local space; a card at (200, -300, 0)
			// puts it at (200, -150, 0).
			this._handSelectGuideAnimatorHandler.CachedTransform.localPosition = targetPosition + new Vector3(0.0f, 150.0f, 0.0f);
			this._handSelectGuideAnimatorHandler.CachedGameObject.SetActive(true);
			this._handSelectGuideAnimatorHandler.Play(AnimationTrigger.Start.ToString(), false);
		}

		private void _ShowFieldCardActionPointer(Vector3 targetPosition) {
			this._fieldSelectGuideAnimatorHandler.CachedTransform.localPosition = targetPosition;
			this._fieldSelectGuideAnimatorHandler.CachedGameObject.SetActive(true);
			this._fieldSelectGuideAnimatorHandler.Play(AnimationTrigger.Start.ToString(), false);
		}

		private void _HideHandCardActionPointer() {

			// Returning while End is already playing keeps a second hide request from restarting
			// the exit animation.
			if (this._handSelectGuideAnimatorHandler.IsCurrentAnimation(AnimationTrigger.End.ToString())) {
				return;
			}
			// When End finishes, the object is deactivated only if the state is still Idle; a
			// selection made meanwhile leaves it active for its Start animation.
			this._handSelectGuideAnimatorHandler.Play(AnimationTrigger.End.ToString(), delegate {
				if (this._state == State.Idle) {
					this._handSelectGuideAnimatorHandler.CachedGameObject.SetActive(false);
				}
			}, false);

		}

		private void _HideFieldCardActionPointer() {
			if (this._fieldSelectGuideAnimatorHandler.IsCurrentAnimation(AnimationTrigger.End.ToString())) {
				return;
			}
			this._fieldSelectGuideAnimatorHandler.Play(AnimationTrigger.End.ToString(), delegate {
				if (this._state == State.Idle) {
					this._fieldSelectGuideAnimatorHandler.CachedGameObject.SetActive(false);
				}
			}, false);
		}
	}
}
