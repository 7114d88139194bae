/*
 * Summons one card by queuing a DeployMultiCommand for that single card and sequential id as its
 * only child. The command's own result is a plain LogicResultData carrying only a battle log
 * created for the command source. _AddBattleLogTarget is overridden empty, so this command adds no
 * log targets of its own.
 */
using System.Collections.Generic;

namespace Mana.Model.Battle.Command {
    public class SummonCommand : LogicCommandBase {
        private uint _sequentialCardId;
        private BattleTargetInfo _choiceBattleTargetInfo;

        public SummonCommand (CommandBuildInfo commandBuildInfo) : base (commandBuildInfo) {
            var buildInfo = (SummonCommandBuildInfo) commandBuildInfo;
            _sequentialCardId = buildInfo.SequentialCardId;
            // _cardInfo is a base-class field, set here so it can be passed to the deploy build
            // info.
            _cardInfo = buildInfo.CardInfo;
            _choiceBattleTargetInfo = buildInfo.ChoiceBattleTargetInfo;
        }

        protected override LogicCommandResultInfo _Execute () {
            var battleLogData = BattleLog.BattleLogData.Create(_commandSource, _battleInfo);
            // Both lists hold exactly one element, pairing the card with its sequential id.
            var deployBuildInfo = new DeployMultiCommandBuildInfo (_commandSource, _battleInfo, _battleTargetInfo, _choiceBattleTargetInfo, null, new List<Card.CardInfo>{ _cardInfo}, true, new List<uint>{_sequentialCardId} );
            var command = new DeployMultiCommand (deployBuildInfo);
            var childLogicCommandQueue = new Queue<ILogicCommand> (new ILogicCommand[] { command });
            
            // コマンドをwrapすると余分にアニメーションが入るため、無理矢理ログだけ入れてる
            var summonCommandResultData = new LogicResultData (_commandName, _commandSource, _battleInfo, _battleTargetInfo, 0, battleLogData);

            return new LogicCommandResultInfo (summonCommandResultData, childLogicCommandQueue, true);
        }

        protected override void _AddBattleLogTarget() {
            //スキルログには明示的に出力しないのでオーバーライドして何もしない。
        }
    }
}
