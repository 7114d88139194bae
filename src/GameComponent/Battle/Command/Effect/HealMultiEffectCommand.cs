/*
 * Shows heal numbers for every guardian and unit entry in the result's heal set. Each on-screen
 * component is looked up by user id, plus field index for units, and handed to LifeViewHelper with
 * the shared TriggerHeal flag. Nothing is awaited, so the coroutine ends in the same frame it
 * starts.
 */
using Mana.GameComponent.Battle.UI;
using Mana.Library.Animation;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using PreferenceAccessor;
using System.Collections;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class HealMultiEffectCommand : ViewCommandBase
    {
        private HealMultiCommandResultData _resultData;

        public HealMultiEffectCommand(LogicResultData resultData, BattleUI battleUI)
            : base(resultData, battleUI)
        {
            this._resultData = (HealMultiCommandResultData)resultData;
        }

        public override IEnumerator ViewExecute()
        {
            // Guardians are handled before units; a guardian entry is resolved by user id alone
            // because the lookup takes only that.
            this._resultData.TargetHealResultSet.GuardianTargetValueList.ForEach(targetHealResult =>
            {
                var lifeGameComponent = this._battleUI.GetGuardianController().GetFieldGuardianByUserId(targetHealResult.userId);

                this._ShowHealValue(lifeGameComponent, targetHealResult, this._resultData.TriggerHeal);
            });

            this._resultData.TargetHealResultSet.UnitTargetValueList.ForEach(targetHealResult =>
            {
                var lifeGameComponent = this._battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(targetHealResult.userId, targetHealResult.fieldIndex);

                this._ShowHealValue(lifeGameComponent, targetHealResult, this._resultData.TriggerHeal);
            });
            yield break;
        }

        private void _ShowHealValue(ILifeGameComponent lifeGameComponent, TargetValue targetHealResult, bool triggerHeal)
        {
            // value1 is passed as the amount, cast to uint, together with the component's current
            // world position.
            LifeViewHelper.ShowHealValue(this._battleUI, (uint)targetHealResult.value1, lifeGameComponent.CachedTransform.position, lifeGameComponent, triggerHeal);
        }
    }
}
