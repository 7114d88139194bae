/*
 * Shows the life-change numbers for several targets at once. Each target is resolved either to a
 * field card or to a player's guardian and handed to LifeViewHelper. Nothing is awaited, so the
 * command ends in the frame it starts.
 */
using System.Collections;
using System.Linq;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class ChangeLifeMultiEffectCommand : ViewCommandBase
    {
        /// <summary>
        /// リザルトデータ
        /// </summary>
        private ChangeLifeCommandResultData _resultData;

        public ChangeLifeMultiEffectCommand(LogicResultData resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _resultData = (ChangeLifeCommandResultData) resultData;
        }

        public override IEnumerator ViewExecute()
        {
            _resultData.ChangeLifeTargets.ToList().ForEach(changeLifeTarget =>
            {
                ILifeGameComponent lifeGameComponent = null;
                // A positive FieldIndex picks a field card; for example, FieldIndex 3 selects that
                // user's card in slot 3. A value of 0 or below means the user's guardian.
                if (0 < changeLifeTarget.FieldIndex)
                {
                    lifeGameComponent = _battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(changeLifeTarget.UserId, (uint) changeLifeTarget.FieldIndex);
                }
                else
                {
                    lifeGameComponent = _battleUI.GetGuardianController().GetFieldGuardianByUserId(changeLifeTarget.UserId);
                }
                _ShowDivideValue(lifeGameComponent, changeLifeTarget);
            });
            yield break;
        }

        private void _ShowDivideValue(ILifeGameComponent lifeGameComponent, ChangeLifeTarget changeLifeTarget)
        {
            // The popup is placed at the target's current world position.
            LifeViewHelper.ShowDivideValue(_battleUI, changeLifeTarget,
                lifeGameComponent.CachedTransform.position, lifeGameComponent);
        }
    }
}
