/*
 * Plays the visual for a cancelled attack: the attacker's card container slides back to the card's
 * own position, and the card is deselected when the tween starts. The coroutine finishes only once
 * the tween completes.
 */
using System.Collections;

using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

using Mana.Library.Animation;

using BattleCon = Mana.GameComponent.Battle.Controller;
using CardModel = Mana.Model.Card;

using Mana.GameComponent.Common;

using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;


using ModalWindow = Mana.GameComponent.Common.UI.Modal;

using M = Mana.Model;

using Mana.Model.Card;
using UnityEngine;
using DG.Tweening;
using Mana.GameComponent.Common.Controller;

namespace Mana.GameComponent.Battle.Command.Effect {
	// 攻撃がキャンセルされた時
	public class AttackCancelEffectCommand : ViewCommandBase {
        Mana.Model.Battle.Command.AttackCancelCommandResult _attackCancelCommandResult;

		public AttackCancelEffectCommand (LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI) {
            _attackCancelCommandResult = (Mana.Model.Battle.Command.AttackCancelCommandResult)resultData;
        }

		public override IEnumerator ViewExecute()
		{
			var fieldCardController = _battleUI.GetFieldCardController();
			// The attacker is found on the field by its controller's user id and its field index
			// from the result.
			var attacker = fieldCardController.GetFieldCardByUserIdAndFieldIndex(_attackCancelCommandResult.AttackerUserCard.ControllerUserId, _attackCancelCommandResult.AttackerUserCard.FieldIndex);

			var startPosition = attacker.CachedTransform.position;

			var wait = false;
			// Moves the container, not the card root, to the root's position over 0.15 seconds
			// with an OutCubic ease. OnDeselect runs as the tween starts.
			var tweener = attacker.CardContainerTransform.DOMove(startPosition, 0.15f).SetEase(Ease.OutCubic).OnStart(attacker.OnDeselect);
			tweener.OnComplete(() => wait = true);
			// The loop ends only when the OnComplete callback sets wait.
			while (!wait)
			{
				yield return null;
			}
		}
    }
}
