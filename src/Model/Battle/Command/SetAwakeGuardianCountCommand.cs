/*
 * Sets the awake guardian count of the calling user, then ends the awakening if ShouldUnawake says
 * so. A user who is not awake gets a flag-only result and no change. The result carries the
 * initial guardian's model ID, the awake state after the check, and the count that was set.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class SetAwakeGuardianCountCommand : LogicCommandBase {
        private uint _nextAwakeGuardianCount;

        public SetAwakeGuardianCountCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo) {
            var buildInfo = (SetAwakeGuardianCountCommandBuildInfo) commandBuildInfo;
            this._nextAwakeGuardianCount = buildInfo.AwakeGuardianCount;
        }

        protected override LogicCommandResultInfo _Execute() {
            var queue = new Queue<ILogicCommand>();
            
            // The user is chosen by _callerUserId; the target info is not used to pick the user.
            BattleUser battleUser = _battleInfo.GetUserByUserId(_callerUserId);

            // Without this early return, a count could be set on a user whose guardian is not
            // awakened.
            if (!battleUser.IsAwake) {
                return new LogicCommandResultInfo(false);
            }

            // ガーディアンの状態をnextGuardianCountで覚醒状態に変更
            battleUser.SetAwakeCount(_nextAwakeGuardianCount);
            
            // 覚醒解除判定
            if (battleUser.ShouldUnawake()) {
                // The check runs after the new count is set, so a count that triggers unawakening
                // is reflected in IsAwake below.
                battleUser.Unawake();
            }

            // battleUser.IsAwake is passed to the parameter named isUnawakeGuardian and stored as
            // IsAwakeGuardian, so true means the user is still awake.
            var can = new SetAwakeGuardianCountCommandResultData(
                _commandName,
                _commandSource,
                _battleInfo,
                _battleTargetInfo,
                battleUser.InitialGuardian.GuardianModel.ID,
                battleUser.IsAwake,
                _nextAwakeGuardianCount
            );
            return new LogicCommandResultInfo(can, queue, false);
        }
    }
    public class SetAwakeGuardianCountCommandResultData : LogicResultData {

        public SetAwakeGuardianCountCommandResultData (
            string skillName,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            uint originalGuardianId,
            bool isUnawakeGuardian,
            uint nextAwakeGuardianCount
            ) : base(skillName, commandSource, battleInfo, battleTargetInfo) {
            OriginalGuardianId = originalGuardianId;
            IsAwakeGuardian = isUnawakeGuardian;
            NextAwakeGuardianCount = nextAwakeGuardianCount;
        }

        /// <summary>
        /// Taken from InitialGuardian's model, not from any current form.
        /// </summary>
        public uint OriginalGuardianId { get; private set; }
        public bool IsAwakeGuardian { get; private set; }
        public uint NextAwakeGuardianCount { get; private set; }
    }
}
