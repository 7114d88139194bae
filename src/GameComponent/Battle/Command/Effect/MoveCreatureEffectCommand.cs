/*
 * Moves a field card from one slot to another and waits for the move animation. The source side
 * and slot come from the result's single target field area and are captured in the constructor.
 * The destination defaults to the same side at destinationFieldIndex. When a destination target
 * info is present, its side and slot take over.
 */
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using System.Collections;

namespace Mana.GameComponent.Battle.Command.Effect
{
	public class MoveCreatureEffectCommand : ViewCommandBase
	{
		private uint _targetUserId;
		private uint _targetFieldIndex;
        private uint _destinationFieldIndex;
        private BattleTargetInfo _destinationBattleTargetInfo;


        public MoveCreatureEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
		{
            MoveCreatureCommandResultData moveCreatureCommandResultData = (MoveCreatureCommandResultData)resultData;

            _targetUserId = moveCreatureCommandResultData.battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            _targetFieldIndex = moveCreatureCommandResultData.battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();
            _destinationBattleTargetInfo = moveCreatureCommandResultData.destinationBattleTargetInfo;
            _destinationFieldIndex = moveCreatureCommandResultData.destinationFieldIndex;
		}

		public override IEnumerator ViewExecute()
		{
            // Example: source user 1, slot 2, destinationFieldIndex 4 and no destination info
            // gives a move to user 1, slot 4. With destination info pointing at user 2, slot 0,
            // the card goes to user 2, slot 0, and destinationFieldIndex is ignored.
            uint destinationUserId = _targetUserId;
            uint destinationFieldIndex = _destinationFieldIndex;

            if (_destinationBattleTargetInfo != null)
            {
                var destinationTargetFieldArea = _destinationBattleTargetInfo.GetSingleTargetFieldArea();

                destinationUserId = destinationTargetFieldArea.TargetSideUserId;
                destinationFieldIndex = destinationTargetFieldArea.GetSingleFieldIndex();
            }

            AnimationResult result = _battleUI.GetFieldCardController().MoveFieldCard(_targetUserId, _targetFieldIndex, destinationUserId, destinationFieldIndex);

			while (result.IsDone == false)
			{
				yield return null;
			}
		}
	}
}
