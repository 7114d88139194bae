/*
 * Plays a creature's death on the field. The card at the target slot starts its die animation. If
 * the result says a death-time ability fires, the card also refreshes its trigger icon and plays
 * that ability while the die animation runs.
 */
using System.Collections;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DieEffectCommand : ViewCommandBase
    {
    
        /// <summary> 死亡するカードのコントローラーのユーザーID </summary>
        private uint _controllerUserId;

        /// <summary> フィールドインデックス </summary>
        private uint _fieldIndex;

        /// <summary> 死亡時能力を発動させるかどうか </summary>
        private bool _hasDeathRattle;

        public DieEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var command = (DieCommandResult) resultData;

            var area = command.battleTargetInfo.GetSingleTargetFieldArea();
            _controllerUserId = area.TargetSideUserId;
            // The target area must yield one field index, which is paired with the controlling
            // side's user ID.
            _fieldIndex = area.GetSingleFieldIndex();
            _hasDeathRattle = command.HasDeathRattle;
        }
    
        /// <summary>
        /// 破壊処理を書く
        /// </summary>
        public override IEnumerator ViewExecute()
        {
            FieldCardController fieldCardController = _battleUI.GetFieldCardController();
            FieldCard fieldCard = fieldCardController.GetFieldCardByUserIdAndFieldIndex(_controllerUserId, _fieldIndex);
            AnimationResult result = fieldCardController.StartToDie(fieldCard);
            // The die animation is started before the ability effects, so both run together; only
            // the die animation's result is waited on below.
            if (_hasDeathRattle)
            {
                fieldCard.UpdateTriggerIcon();
                fieldCard.PlayDeathRattyleAbility();
            }

            while (!result.IsDone)
            {
                yield return null;
            }
        }
    }
}
