/*
 * Shows damage numbers for a batch of hits. Every guardian entry in the damage set is resolved
 * through the guardian controller, and every unit entry through the field card controller by user
 * ID and field index. Each is then drawn by LifeViewHelper at the target's position. No animation
 * is awaited, so the command ends in the same frame.
 */
using System.Collections;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DamageMultiEffectCommand : ViewCommandBase
    {
        /// <summary>
        /// リザルトデータ
        /// </summary>
        DamageMultiCommandResultData _resultData;

        public DamageMultiEffectCommand(LogicResultData resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (DamageMultiCommandResultData) resultData;
        }

        public override IEnumerator ViewExecute()
        {
            // Guardian entries are drawn before unit entries, and each list is walked in its
            // stored order.
            _resultData.TargetDamageResultSet.GuardianTargetValueList.ForEach(targetDamageResult =>
            {
                ILifeGameComponent lifeGameComponent = _battleUI.GetGuardianController().GetFieldGuardianByUserId(targetDamageResult.userId);
                _ShowDamageValue(lifeGameComponent, targetDamageResult);
            });
            _resultData.TargetDamageResultSet.UnitTargetValueList.ForEach(targetDamageResult =>
            {
                ILifeGameComponent lifeGameComponent = _battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(targetDamageResult.userId, targetDamageResult.fieldIndex);
                _ShowDamageValue(lifeGameComponent, targetDamageResult);
            });
            yield break;
        }

        private void _ShowDamageValue(ILifeGameComponent lifeGameComponent, TargetValue targetDamageResult)
        {
            // value1 is cast to uint for display. The two flags are passed through unchanged,
            // together with the fixed options false, true, true.
            LifeViewHelper.ShowDamageValue(_battleUI, (uint) targetDamageResult.value1, targetDamageResult.bool1, targetDamageResult.bool2,
                lifeGameComponent.CachedTransform.position, lifeGameComponent, false, true, true);
        }
    }
}
