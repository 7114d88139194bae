/*
 * Plays the view side of an attack start. When the attack came from the local player, it shows the
 * attack-start tutorial for the attacker's card and holds the command queue until the tutorial
 * reports completion. Attacks by the other side end at once.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Tutorial;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class AttackStartEffectCommand : ViewCommandBase
    {
        private BattleInfo _battleInfo;
        private uint _callerUserId;
        private Model.Card.UserCard _attackerUserCard;

        public AttackStartEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            var result = (AttackTriggerCommandResult) resultData;

            _battleInfo = result.battleInfo;
            _callerUserId = result.commandSource.userId;
            _attackerUserCard = result.AttackerUserCard;
        }

        public override IEnumerator ViewExecute()
        {
            // 自身が攻撃した際のみチュートリアル発火
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                var isTutorialFinished = false;
                // A missing attacker card is sent to the tutorial as card ID 0.
                var attackerCardId = _attackerUserCard?.CardId ?? 0;
                _battleUI.GetTutorialController().ShowTutorial(
                    TutorialEventTrigger.BattleUnitAttackStarted,
                    attackerCardId,
                    () =>
                    {
                        isTutorialFinished = true;
                    });

                // Polls once per frame until the ShowTutorial callback sets the flag, so later
                // commands wait behind the tutorial.
                while (!isTutorialFinished)
                {
                    yield return null;
                }
            }

            yield break;
        }
    }
}
