/*
 * Exchanges the creatures in two field slots, each named by its own target info and possibly on
 * different users' sides. The swap only happens when both slots hold a creature. Both cards are
 * removed, each is given the other's user and index, and each is registered on its new user. Swap
 * triggers are then queued, attacking side first. If either slot is empty nothing changes, but a
 * result is still returned.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class SwapCommand : LogicCommandBase {
        private BattleTargetInfo _sourceBattleTargetInfo;
        private BattleTargetInfo _destinationBattleTargetInfo;

        public SwapCommand (CommandBuildInfo commandBuildInfo) : base (commandBuildInfo) {
            var buildInfo = (SwapCommandBuildInfo) commandBuildInfo;
            // The source comes from the build info's BattleTargetInfo, while the result data
            // reports the base _battleTargetInfo.
            _sourceBattleTargetInfo = buildInfo.BattleTargetInfo;
            _destinationBattleTargetInfo = buildInfo.SwapTargetInfo;
        }

        protected override LogicCommandResultInfo _Execute () {
            var sourceTagetArea = _sourceBattleTargetInfo.GetSingleTargetFieldArea();
            var sourceTargetUserId = sourceTagetArea.TargetSideUserId;
            var sourceFieldIndex = sourceTagetArea.GetSingleFieldIndex();
            BattleUser sourceUser = _battleInfo.GetUserByUserId(sourceTargetUserId);

            var destTargetArea = _destinationBattleTargetInfo.GetSingleTargetFieldArea();
            var destTargetUserId = destTargetArea.TargetSideUserId;
            var destFieldIndex = destTargetArea.GetSingleFieldIndex();
            BattleUser destUser = _battleInfo.GetUserByUserId(destTargetUserId);

            var childQueue = new Queue<ILogicCommand>();

            // クリーチャーがあるかチェック
            if (sourceUser.HasCreatureAt(sourceFieldIndex) && destUser.HasCreatureAt (destFieldIndex)) {

                // 交換を行う前に交換する２体のカードを取得
                UserCard sourceCard = sourceUser.GetCreatureUserCardByFieldIndex (sourceFieldIndex);
                // Both cards are read before removal, while the slots still hold them.
                UserCard destCard = destUser.GetCreatureUserCardByFieldIndex (destFieldIndex);

                // ２体のカードが違うユーザーのものかを判別
                bool isBetweenUser = sourceCard.CurrentSide.UserId != destCard.CurrentSide.UserId;

                // 移動可能判定を考慮し、一旦カードを配置から取り除く
                sourceUser.RemoveCreatureAt (sourceFieldIndex, false, isBetweenUser);
                // Both removals happen before either card is reassigned, so neither destination
                // slot is occupied when the cards move.
                destUser.RemoveCreatureAt (destFieldIndex, false, isBetweenUser);

                // This compares slot owners, while isBetweenUser compares the cards' CurrentSide
                // owners, and the two can differ. Example: two cards of the same user on opposite
                // sides give isBetweenFloor true and isBetweenUser false.
                bool isBetweenFloor = destTargetUserId != sourceTargetUserId;

                // カードのユーザーIDとフィールドインデックスを入れ替え
                sourceCard.ChangeUserAndFieldIndex (destTargetUserId, destFieldIndex, _battleInfo, isBetweenFloor);
                // Each card takes the other's original slot: source goes to (destTargetUserId,
                // destFieldIndex) and dest goes to (sourceTargetUserId, sourceFieldIndex).
                destCard.ChangeUserAndFieldIndex (sourceTargetUserId, sourceFieldIndex, _battleInfo, isBetweenFloor);

                // 入れ替わったカードキャストをフィールドに反映
                sourceUser.UpdateCreatureIndex (destCard, isBetweenUser);
                // Each user registers the card that now occupies its slot, which is why the cards
                // are crossed here.
                destUser.UpdateCreatureIndex (sourceCard, isBetweenUser);

                // Triggers are collected only after the swap is complete, so they see the new
                // positions.
                _battleInfo.GetAttackingSideUser().TriggerUserCardOnSwap(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
                _battleInfo.GetDefenderSideUser().TriggerUserCardOnSwap(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
            }

            // Built even when no swap happened, so the presence of this result does not prove a
            // swap took place.
            var swapCreatureCommandResultData = new SwapCommandResultData (_commandName, _commandSource, _battleInfo, _battleTargetInfo, _destinationBattleTargetInfo);
            return new LogicCommandResultInfo (swapCreatureCommandResultData, childQueue, false);
        }
    }

    public class SwapCommandResultData : LogicResultData {
        public BattleTargetInfo destinationBattleTargetInfo { get; private set; }
        
        public SwapCommandResultData(
            string skillName,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            BattleTargetInfo destBattleTargetInfo
            ) : base(skillName, commandSource, battleInfo, battleTargetInfo) {
            this.destinationBattleTargetInfo = destBattleTargetInfo;
        }

    }
}
