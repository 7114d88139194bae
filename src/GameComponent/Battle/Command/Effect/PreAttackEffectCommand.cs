/*
 * Moves the attacking field card's container by its PreAttackDistance offset over 0.35 seconds
 * with a cubic ease-in. The card's OnAttack is called when the tween starts, and the coroutine
 * waits for the tween to complete.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using Mana.GameComponent.Battle.Controller;
using Mana.Model.Battle.Command;
using Mana.GameComponent.Battle.UI.Field;

namespace Mana.GameComponent.Battle.Command.Effect
{
  public class PreAttackEffectCommand : ViewCommandBase
	{
    private PreAttackCommandResult _result;

    public PreAttackEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
			_result = (PreAttackCommandResult)resultData;
		}

    public override IEnumerator ViewExecute()
    {
      var fieldCardController = _battleUI.GetFieldCardController();
      var attackerCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(_result.AttackerUserId, _result.AttackerFieldindex);

      // Moving the card to the last sibling draws it above the other cards in the UI hierarchy
      // while it moves.
      attackerCard.CachedTransform.SetAsLastSibling();

      var attackerCardPos = attackerCard.CachedTransform.position;
      var offsetX = attackerCard.PreAttackDistance.x;
      var offsetY = attackerCard.PreAttackDistance.y;
      var isSelfCard = attackerCard.GetUserCard().IsSelfCard;


      // Opponent cards move the mirrored way: with PreAttackDistance (10, 30), a self card goes to
      // +10,+30 and an opponent card to +10,-30.
      if (!isSelfCard)
      {
        offsetY = attackerCard.PreAttackDistance.y * -1;
      }

      var toPosition = new Vector3(attackerCardPos.x + offsetX, attackerCardPos.y + offsetY);

      var isDone = false;
      var tweener = attackerCard.CardContainerTransform.DOMove(toPosition, 0.35f, false)
      .OnStart(attackerCard.OnAttack)
      .SetEase(Ease.InCubic)
      .OnComplete(() => { isDone = true; });

      while (!isDone)
      {
        yield return null;
      }
    }
	}
}
