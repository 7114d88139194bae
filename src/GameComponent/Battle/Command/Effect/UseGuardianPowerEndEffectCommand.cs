/*
 * Shows the tutorial step tied to the end of a guardian power use, only for the local player's own
 * commands. The coroutine returns at once without waiting for the tutorial.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Tutorial;
using Mana.GameComponent.Battle.Command.EffectLogic;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class UseGuardianPowerEndEffectCommand : ViewCommandBase
    {
        private BattleInfo _battleInfo;
        private uint _callerUserId;

        public UseGuardianPowerEndEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _battleInfo = resultData.battleInfo;
            _callerUserId = resultData.commandSource.userId;
        }

        public override IEnumerator ViewExecute()
        {
            // The tutorial is shown with 0 where the card commands pass a card ID.
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                //チュートリアルを表示
                _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleUseGuardianPowerEnded, 0);
            }
            yield break;
        }
    }
}
