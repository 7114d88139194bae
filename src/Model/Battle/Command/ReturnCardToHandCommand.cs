/*
 * Returns the single targeted creature card to its owner's hand through the logic command API.
 * Both sides' return-to-hand triggers are called before the return, attacking side first, and
 * their commands become children. If the API reports success, a sequential card id for the
 * controller is fetched from battle info. Otherwise the id stays 0 and the result's
 * isReturnedToHand flag is false.
 */
using System.Linq;
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {

    public class ReturnCardToHandCommand : LogicCommandBase {
        
        public ReturnCardToHandCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {}

        protected override LogicCommandResultInfo _Execute () {
            var childCommandQueue = new Queue<ILogicCommand>();
            
            var helper = new BattleTargetInfoHelper(_battleInfo, _battleTargetInfo);
            // The target must resolve to one creature user card.
            var userCard = helper.GetSingleCreatureUserCard();
            
            // 手札に戻される前にトリガー
            _battleInfo.GetAttackingSideUser().TriggerUserCardOnReturnCardToHand(_battleInfo, userCard).ToList().ForEach(command => childCommandQueue.Enqueue(command));
            _battleInfo.GetDefenderSideUser().TriggerUserCardOnReturnCardToHand(_battleInfo, userCard).ToList().ForEach(command => childCommandQueue.Enqueue(command));
            
            // Triggers are gathered before this call, so they are evaluated while the card has not
            // yet been returned.
            bool isReturnedToHand = _logicCommandAPI.ReturnCardToHand(userCard);
            
            // 0 is the value reported when the card did not return; isReturnedToHand tells the two
            // cases apart.
            uint seqId = 0;
            if (isReturnedToHand) {
                // The id comes from battle info for the controller after the return, not from the
                // card.
                seqId = _battleInfo.GetSequentialCardID(userCard.ControllerUserId);
            }
            
            var returnCardToHandResult = new ReturnCardToHandCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, seqId, isReturnedToHand);
            return new LogicCommandResultInfo(returnCardToHandResult, childCommandQueue, false);
        }

    }

    public class ReturnCardToHandCommandResultData : LogicResultData {
        public readonly uint seqId;
        public readonly bool isReturnedToHand;

        public ReturnCardToHandCommandResultData(
            string name,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            uint seqId,
            bool isReturnedToHand
        ) : base(name, commandSource, battleInfo, battleTargetInfo) {
            this.seqId = seqId;
            this.isReturnedToHand = isReturnedToHand;
        }
    }
}
