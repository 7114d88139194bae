/*
 * Holds what a battle command needs before it runs: the issuing source, a command name string, the
 * battle state, the targets, a group id, a parent log entry and an optional callback that turns a
 * command result into a next command. Subclasses pass their own CommandType name to this
 * constructor and add their own fields. The protected setters mean only subclasses can change a
 * value after construction.
 */
using System;
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
	public class CommandBuildInfo
	{
		public CommandBuildInfo(CommandSource commandSource, string commandName, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId = 0, BattleLogData parentBattleLogData = null, Func<LogicCommandResultInfo, ILogicCommand> followingFunc = null)
		{
			// A new LogicCommandAPI is built from the given battleInfo for each build info.
			LogicCommandAPI = new LogicCommandAPI(battleInfo);
			CommandSource = commandSource;
			CommandName = commandName;
			BattleInfo = battleInfo;
			BattleTargetInfo = battleTargetInfo;
			GroupId = groupId;
			ParentBattleLogData = parentBattleLogData;
			FollowingFunc = followingFunc;
		}

		public LogicCommandAPI LogicCommandAPI { get; protected set; }

		public CommandSource CommandSource { get; protected set; }

		public string CommandName { get; protected set; }

		public BattleInfo BattleInfo { get; protected set; }

		public BattleTargetInfo BattleTargetInfo { get; protected set; }

		public uint GroupId { get; protected set; }

		public BattleLogData ParentBattleLogData { get; protected set; }

		public Func<LogicCommandResultInfo, ILogicCommand> FollowingFunc { get; protected set; }

		public BattleUser GetBattleUser()
		{
			// Looks the issuing user up in BattleInfo by the source's userId.
			return BattleInfo.GetUserByUserId(CommandSource.userId);
		}
	}
}
