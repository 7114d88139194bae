/*
 * Plays the guardian power use animation for the command's source user and keeps the coroutine
 * running until the controller's completion callback marks the AnimationResult done.
 */
using Mana.GameComponent.Battle.Controller;
using Mana.Library.Animation;
using Mana.Model.Battle.Command;

using System.Collections;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class UseGuardianPowerEffectCommand : ViewCommandBase
    {
        private uint _sourceUserId;

        public UseGuardianPowerEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _sourceUserId = resultData.commandSource.userId;
        }

        public override IEnumerator ViewExecute()
        {
            var guardianPowerController = _battleUI.GetGuardianPowerController();

            var result = new AnimationResult();
            guardianPowerController.StartUseAnimation(_sourceUserId, () => result.Done());

            // There is no time cap here; the wait lasts until the callback fires.
            while (!result.IsDone)
            {
                yield return null;
            }
        }
    }
}
