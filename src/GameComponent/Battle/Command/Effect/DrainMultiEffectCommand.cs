/*
 * Shows the outcome of a drain: damage numbers for every guardian and unit hit, then a heal number
 * on the single heal target. Damage is drawn the same way as plain multi-target damage, with
 * guardians first. Nothing is awaited, so the command ends in the frame it starts.
 */
using System.Collections;
using Mana.GameComponent.Battle.Helper;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class DrainMultiEffectCommand : ViewCommandBase
    {
        /// <summary> リザルトデータ </summary>
        private DrainMultiCommandResultData _resultData;

        public DrainMultiEffectCommand(LogicResultData resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (DrainMultiCommandResultData) resultData;
        }

        public override IEnumerator ViewExecute()
        {
            _ShowDamageValue();
            _ShowHealValue();
            yield break;
        }

        /// <summary>
        /// ダメージ量を表示する
        /// </summary>
        private void _ShowDamageValue()
        {
            // Guardian hits resolve through the guardian controller by user ID, and unit hits
            // through the field card controller by user ID and field index.
            _resultData.TargetDamageResultSet.GuardianTargetValueList.ForEach(targetDamageResult =>
            {
                ILifeGameComponent lifeGameComponent = _battleUI.GetGuardianController().GetFieldGuardianByUserId(targetDamageResult.userId);
                LifeViewHelper.ShowDamageValue(_battleUI, (uint) targetDamageResult.value1,
                    targetDamageResult.bool1, targetDamageResult.bool2, lifeGameComponent.CachedTransform.position, lifeGameComponent, false, true, true);
            });
            _resultData.TargetDamageResultSet.UnitTargetValueList.ForEach(targetDamageResult =>
            {
                ILifeGameComponent lifeGameComponent = _battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(targetDamageResult.userId, targetDamageResult.fieldIndex);
                LifeViewHelper.ShowDamageValue(_battleUI, (uint) targetDamageResult.value1,
                    targetDamageResult.bool1, targetDamageResult.bool2, lifeGameComponent.CachedTransform.position,
                    lifeGameComponent, false, true, true);
            });
        }

        /// <summary>
        /// Heal量を表示する
        /// </summary>
        private void _ShowHealValue()
        {
            var helper = new BattleTargetInfoUIHelper(_resultData.HealTargetInfo, _battleUI);
            var lifeGameComponent = helper.GetSingleLifeGameComponent();
            // The heal popup is skipped when the target's current life is 0 or less. For example,
            // a target at 0 life shows no heal number, while one at 3 does.
            if (0 < lifeGameComponent.GetCurrentLife())
            {
                // The heal amount is shown at the target's current world position.
                LifeViewHelper.ShowHealValue(_battleUI, _resultData.HealValue, lifeGameComponent.CachedTransform.position, lifeGameComponent, true);
            }
        }
    }
}
