/*
 * Describes a life change under the ChangeLifeMulti command name, carrying a factor for the change
 * value. Callers can leave out the multiplier, group id and follow-up function; the defaults are
 * 1, 0 and null.
 */
using System;
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
    public class ChangeLifeCommandBuildInfo : CommandBuildInfo
    {
        /// <summary>
        /// Named arguments bind each value to the base parameter of the same name, so groupId
        /// reaches the base even though it is written last here. The default multiplier of 1f
        /// leaves the change value as it is.
        /// </summary>
        public ChangeLifeCommandBuildInfo(
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            BattleLogData battleLogData,
            float multiplyingFactor = 1f,
            uint groupId = 0,
            Func<LogicCommandResultInfo, ILogicCommand> followingFunc = null)
        :
            base(
                commandSource: commandSource,
                commandName: CommandType.ChangeLifeMulti.ToString(),
                battleInfo: battleInfo,
                battleTargetInfo: battleTargetInfo,
                parentBattleLogData: battleLogData,
                followingFunc: followingFunc,
                groupId: groupId)
        {
            MultiplyingFactor = multiplyingFactor;
        }

        /// <summary>
        /// 変化値に掛ける倍率係数
        /// </summary>
        public float MultiplyingFactor { get; private set; }
    }
}
