/*
 * Resolves a BattleTargetInfo that names exactly one target to its UI component. A user target
 * maps to a field guardian, and a field area maps to the field card at that side and index. Any
 * other shape fails an assertion and returns null.
 */
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.Model.Battle;
using static Mana.Model.Config;

namespace Mana.GameComponent.Battle.Helper
{
    public class BattleTargetInfoUIHelper
    {
        private BattleTargetInfo _battleTargetInfo;
        private BattleUI _battleUI;

        public BattleTargetInfoUIHelper(BattleTargetInfo battleTargetInfo, BattleUI battleUI)
        {
            this._battleTargetInfo = battleTargetInfo;
            this._battleUI = battleUI;
        }

        public ILifeGameComponent GetSingleLifeGameComponent()
        {
            // Having both user targets and field areas counts as several targets, so the assertion
            // fails and the method returns null.
            if ((this._battleTargetInfo.TargetUserIds.Length > 0) &&
                (this._battleTargetInfo.TargetFieldAreas.Length > 0))
            {
                MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "There are 2 or more targets");
                return null;
            }

            // User targets are checked first and resolved through the guardian controller.
            if (this._battleTargetInfo.TargetUserIds.Length > 0)
            {
                var userId = this._battleTargetInfo.GetSingleTargetUserId();
                return this._battleUI.GetGuardianController().GetFieldGuardianByUserId(userId);
            } else if (this._battleTargetInfo.TargetFieldAreas.Length > 0)
            {
                var targetFieldArea = this._battleTargetInfo.GetSingleTargetFieldArea();
                // The field card is looked up using the area's side user and its single field
                // index.
                return this._battleUI.GetFieldCardController().GetFieldCardByUserIdAndFieldIndex(targetFieldArea.TargetSideUserId, targetFieldArea.GetSingleFieldIndex());
            }
            
            // The assertion also fails, and null is returned, when both arrays are empty.
            MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "There is no target");
            return null;
        }
    }
}
