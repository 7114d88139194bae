/*
 * Shows the start-of-guardian-power tutorial step for the local player and blocks the command
 * until the tutorial callback sets the flag. For the opponent's commands the coroutine finishes in
 * the same frame.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Tutorial;
using Mana.GameComponent.Battle.Command.EffectLogic;

namespace Mana.GameComponent.Battle.Command.Effect
{
    public class UseGuardianPowerStartEffectCommand : ViewCommandBase
    {
        private BattleInfo _battleInfo;
        private uint _callerUserId;

        public UseGuardianPowerStartEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _battleInfo = resultData.battleInfo;
            _callerUserId = resultData.commandSource.userId;
        }

        public override IEnumerator ViewExecute()
        {
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                //チュートリアルを表示
                //※チュートリアル中のため少し処理がつながりにくい形になっています
                bool isTutorialFinished = false;
                _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleUseGuardianPowerStarted, 0, () => {
                    isTutorialFinished = true;
                });

                // Checked once per frame; the flag belongs to this run of the coroutine, so each
                // execution waits for its own tutorial callback.
                while (!isTutorialFinished) {
                    yield return null;
                }
            }

            yield break;
        }
    }
}
