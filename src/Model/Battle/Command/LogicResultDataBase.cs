/*
 * Defines the base result record that every logic result shares, plus two small results built with
 * no battle state. The base constructor turns its command source into a new ViewCommandSource at
 * once, so each result keeps its own view of the source.
 */
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
    internal class ValidationResultData : LogicResultData
    {
        /// <summary>
        /// Uses the key as the result name, a system source for the calling user, and no battle or
        /// target info.
        /// </summary>
        public ValidationResultData(string key, uint callerUserId)
            : base(key, CommandSource.BuildSystemCommandSource(callerUserId), null, null)
        {
        }
    }

    public class MulliganResultData : LogicResultDataBase
    {
        public MulliganResultData(uint[] drawCardIds, CommandSource commandSource)
            : base(string.Empty, commandSource, null)
        {
            DrawCardIds = drawCardIds;
        }

        public uint[] DrawCardIds
        {
            get;
            private set;
        }
    }

    public class LogicResultDataBase
    {
        public readonly string name;
        public readonly ViewCommandSource commandSource;

        public readonly BattleInfo battleInfo;
        public readonly uint groupId;
        public readonly BattleLogData battleLogData;

        public LogicResultDataBase(string name, CommandSource commandSource, BattleInfo battleInfo, uint groupId = 0, BattleLogData battleLogData = null)
        {
            this.name = name;
            this.commandSource = new ViewCommandSource(commandSource);
            this.battleInfo = battleInfo;
            this.groupId = groupId;
            this.battleLogData = battleLogData;
        }

        /// <summary>
        /// A group id of 0 means no group; for example, a group id of 3 gives true.
        /// </summary>
        public bool HasValidGroupId
        {
            get
            {
                return (groupId != 0);
            }
        }
    }
}
