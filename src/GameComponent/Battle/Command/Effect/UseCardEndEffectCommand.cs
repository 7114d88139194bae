/*
 * Shows the end-of-card-use tutorial step only when the command's user is the local player,
 * passing the card ID along. The coroutine ends at once and does not wait for the tutorial to
 * close.
 */
using System.Collections;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Tutorial;
using Mana.GameComponent.Battle.Command.EffectLogic;

namespace Mana.GameComponent.Battle.Command.Effect
{
    // カード使用終了時に表示するエフェクト
    public class UseCardEndEffectCommand : ViewCommandBase
    {
        private BattleInfo _battleInfo;
        private uint _callerUserId;
        private uint _cardId;

        /// <summary>
        /// Battle info, caller user ID and card ID are copied out of the result data when the
        /// command is built, so ViewExecute reads only these fields.
        /// </summary>
        public UseCardEndEffectCommand(LogicResultDataBase resultData, BattleUI battleUI) : base(resultData, battleUI)
        {
            _battleInfo = resultData.battleInfo;
            _callerUserId = resultData.commandSource.userId;
            _cardId = resultData.commandSource.cardInfo.ID;
        }

        public override IEnumerator ViewExecute()
        {
            if (_battleInfo.IsSelfUser(_callerUserId))
            {
                //チュートリアルを表示
                _battleUI.GetTutorialController().ShowTutorial(TutorialEventTrigger.BattleUseCardEnded, _cardId);
            }
            yield break;
        }
    }
}
