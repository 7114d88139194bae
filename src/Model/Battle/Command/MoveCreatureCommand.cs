/*
 * Moves one creature out of the single field slot named by the target info. The destination is
 * either a slot from a destination target info, which may be on the other user's side, or, when
 * that info is null, a field index on the same user's side. Deployability is checked first. On
 * success the creature moves, and on-move triggers are queued, attacking side before defender
 * side. On failure the destination field is overwritten with the origin, so the result reports the
 * creature as staying where it was.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    /// <summary>
    /// クリーチャーを移動させるコマンドです。あらかじめ移動先が分かっている場合はdestinationを指定します。
    /// 例）拘禁の魔法陣:移動先のフィールドへ直接移動
    /// ・移動先が空いていない場合
    /// </summary>
    public class MoveCreatureCommand : LogicCommandBase {

        /// <summary>
        /// Only used when _destinationBattleTargetInfo is null, and always refers to a slot on the
        /// origin user's side.
        /// </summary>
        private uint _destinationFieldIndex;
        /// <summary>
        /// When non-null this takes precedence over _destinationFieldIndex.
        /// </summary>
        private BattleTargetInfo _destinationBattleTargetInfo;

        public MoveCreatureCommand (CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            var buildInfo = (MoveCreatureCommandBuildInfo)commandBuildInfo;
            _destinationFieldIndex = buildInfo.destinationFieldIndex;
            _destinationBattleTargetInfo = buildInfo.destinationBattleTargetInfo;
        }

        protected override LogicCommandResultInfo _Execute() {
            // Both reads expect the target info to name exactly one field area holding exactly one
            // index.
            var userId = _battleTargetInfo.GetSingleTargetFieldArea().TargetSideUserId;
            var fieldIndex = _battleTargetInfo.GetSingleTargetFieldArea().GetSingleFieldIndex();

            var childQueue = new Queue<ILogicCommand>();

            // The origin user; in the same-side branch it is also the owner of the destination
            // slot.
            var battleUser = _battleInfo.GetUserByUserId(userId); //初期位置のユーザー
            
            // 移動先のfieldIndexが指定されている場合、そのfieldIndexへ移動できるか判定。できなかった場合はもとの位置
            if (_destinationBattleTargetInfo != null) {
                var fieldArea = _destinationBattleTargetInfo.GetSingleTargetFieldArea();
                var destUserId = fieldArea.TargetSideUserId;
                var destFieldIndex = fieldArea.GetSingleFieldIndex();
                
                var destBattleUser = _battleInfo.GetUserByUserId(destUserId);

                // The check is made on the destination owner, which may differ from the origin
                // user.
                if (destBattleUser.CanDeployCreatureAt(destFieldIndex)) {
                    //移動先が指定されていて、そこに移動可能
                    battleUser.MoveCreature(fieldIndex, destBattleUser, destFieldIndex, _battleInfo);
                    _battleInfo.GetAttackingSideUser().TriggerUserCardOnMove(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
                    _battleInfo.GetDefenderSideUser().TriggerUserCardOnMove(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
                }
                else {
                    //移動先が指定されているが、そこに移動不可能、移動しない。
                    _destinationBattleTargetInfo = _battleTargetInfo;
                }
            }
            else { //ステージの移動ロジック
                if (battleUser.CanDeployCreatureAt(_destinationFieldIndex))
                {
                    // This overload keeps the creature on the same user's side, so no destination
                    // user or battle info is passed.
                    battleUser.MoveCreature(fieldIndex, _destinationFieldIndex);
                    _battleInfo.GetAttackingSideUser().TriggerUserCardOnMove(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
                    _battleInfo.GetDefenderSideUser().TriggerUserCardOnMove(_battleInfo).ToList().ForEach(command => childQueue.Enqueue(command));
                }
                else
                {
                    // Example: moving from index 2 to an occupied index 4 sets this field to 2, so
                    // the result reports 2 as the destination.
                    _destinationFieldIndex = fieldIndex;
                }                    
            }

            // In the destination-info path _destinationFieldIndex keeps its build-time value, and
            // in the same-side path _destinationBattleTargetInfo stays null. Which field is
            // meaningful therefore depends on the path taken.
            var moveCreatureCommandResultData = new MoveCreatureCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, _destinationBattleTargetInfo, _destinationFieldIndex );
            return new LogicCommandResultInfo(moveCreatureCommandResultData, childQueue, false);
        }

    }

    public class MoveCreatureCommandResultData : LogicResultData {

        public uint destinationFieldIndex { get; private set; }             
        public BattleTargetInfo destinationBattleTargetInfo { get; private set; }      

        public MoveCreatureCommandResultData(
            string skillName,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            BattleTargetInfo destBattleTargetInfo,
            uint fieldIndex
        ) : base(skillName, commandSource, battleInfo, battleTargetInfo) {
            this.destinationFieldIndex = fieldIndex;
            this.destinationBattleTargetInfo = destBattleTargetInfo;
        }

    }
}
