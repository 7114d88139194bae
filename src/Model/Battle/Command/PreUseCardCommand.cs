/*
 * Runs before a card is used, giving both sides a chance to react when a spell is cast. Creature
 * and awakening cards have no pre-use abilities. Any other card type throws
 * NotImplementedException naming that type. No result data is produced, only child commands.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class PreUseCardCommand : LogicCommandBase {
        private PreUseCardCommandBuildInfo _buildInfo;

        public PreUseCardCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            _buildInfo = (PreUseCardCommandBuildInfo) commandBuildInfo;
        }

        protected override LogicCommandResultInfo _Execute() {
            var childLogicCommandQueue = new Queue<ILogicCommand>();

            if (_buildInfo.CardInfo.IsCreature()) {
                //クリーチャーは使用前能力は無し
            } else if (_buildInfo.CardInfo.IsSorcery()) {
                // The caster passed to OnCastingSpell on both sides is the user who owns the
                // command source, looked up by its user id; the attacking side is queued first.
                _battleInfo.GetAttackingSideUser().OnCastingSpell(_battleInfo, _battleInfo.GetUserByUserId(_commandSource.userId)).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
                _battleInfo.GetDefenderSideUser().OnCastingSpell(_battleInfo, _battleInfo.GetUserByUserId(_commandSource.userId)).ToList().ForEach(command => childLogicCommandQueue.Enqueue(command));
            } else if (_buildInfo.CardInfo.IsAwakening()) {
                // 覚醒呪文は使用前能力無し
            } else {
                throw new System.NotImplementedException(_buildInfo.CardInfo.CardType.ToString());
            }

            // An empty result queue means this command contributes only the queued child commands.
            return new LogicCommandResultInfo(new Queue<LogicResultDataBase>(), childLogicCommandQueue, false, false);
        }
    }
}
