/*
 * Turns a pointer position on the battle field into a validated skill target. It finds the
 * droppable object under the pointer and builds a BattleTargetInfo aimed at either a guardian or a
 * field cell. TargetValidator then checks that info against the skill target and the previously
 * dropped target info, and the result is returned only when it passes.
 */
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Guardian;
using Mana.GameComponent.Battle.Helper;
using Mana.Model.Battle.Validator;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using UnityEngine.EventSystems;
using Mana.Model.Card;

namespace Mana.GameComponent.Battle
{
    public class ChoiceTargetHelper
    {
        private const int _GuardianIndex = -1;

        private readonly BattleInfo _battleInfo;

        public ChoiceTargetHelper(BattleInfo battleInfo)
        {
            this._battleInfo = battleInfo;
        }

        public BattleTargetInfo CreateChoiceTarget(SkillTarget skillTarget, PointerEventData eventData, BattleTargetInfo dropBattleTargetInfo)
        {
            // Returns null when no IDroppedTarget lies under the pointer, and the method then
            // returns null as well.
            var candidate = TargetCandidateFinder.SearchTarget<IDroppedTarget>(eventData);
            if (candidate == null)
            {
                return null;
            }

            var type = candidate.GetTargetType();
            BattleTargetInfo targetInfo;

            // Both branches record the attacking side user as the acting user, whichever side the
            // target sits on.
            var attackingSideUser = this._battleInfo.GetAttackingSideUser();

            switch (type)
            {
                case DroppedTargetType.Guardian:
                    var guardian = (FieldGuardian)candidate;
                    targetInfo = new BattleTargetInfo(attackingSideUser.UserId, guardian.UserId);
                    break;
                // Every type other than Guardian is cast to FieldCell, so any new dropped target
                // type must be handled before this branch.
                default: // Field
                    var fieldCell = (FieldCell)candidate;
                    // Maps the cell's side flag to a user id. A cell on the self field targets
                    // SelfUser, and any other cell targets OpponentUser.
                    var userId = fieldCell.IsSelfField ? this._battleInfo.SelfUser.UserId : this._battleInfo.OpponentUser.UserId;
                    var fieldArea = new TargetFieldArea(fieldCell.FieldIndex, userId);
                    targetInfo = new BattleTargetInfo(attackingSideUser.UserId, fieldArea);
                    break;
            }

            var validator = new TargetValidator(skillTarget, targetInfo, this._battleInfo);
            // Rejected targets come back as null, the same as when nothing is found under the
            // pointer.
            return validator.ValidateWithBattleTargetInfo(dropBattleTargetInfo).IsValid ? targetInfo : null;
        }
    }
}
