/*
 * Swaps two field cards on screen and waits for the animation. The constructor reads the side user
 * id and slot of both the target and the destination from their single target field areas. Unlike
 * the move command, it reads the destination target info without a null check.
 */
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using System.Collections;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
  public class SwapEffectCommand : ViewCommandBase
  {
    private uint _triggerUserId;
    private uint _triggerFieldIndex;
    private uint _destinationUserId;
    private uint _destinationFieldIndex;

    public SwapEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
    {
      SwapCommandResultData swapCommandResultData = (SwapCommandResultData)resultData;

      _triggerUserId = swapCommandResultData.battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
      _triggerFieldIndex = swapCommandResultData.battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
      _destinationUserId = swapCommandResultData.destinationBattleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
      _destinationFieldIndex = swapCommandResultData.destinationBattleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
    }

    public override IEnumerator ViewExecute()
    {
      // SwapFieldCard receives the trigger slot first and the destination second; the loop yields
      // one frame at a time until its AnimationResult reports done.
      AnimationResult result = _battleUI.GetFieldCardController().SwapFieldCard(_triggerUserId, _triggerFieldIndex, _destinationUserId, _destinationFieldIndex);

      while (result.IsDone == false)
      {
        yield return null;
      }
    }
  }
}
