/*
 * Holds what the MoveCreature command needs, with the destination given either as a field index or
 * as a BattleTargetInfo. Each constructor sets at most one of the two. The other keeps its
 * default, 0 for destinationFieldIndex and null for destinationBattleTargetInfo.
 */
using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
	public partial class MoveCreatureCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Chains to the base-only constructor, then stores the field index.
		/// </summary>
		public MoveCreatureCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, uint destFieldIndex) 
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData)
		{
			destinationFieldIndex = destFieldIndex;
		}

		public MoveCreatureCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData)
			: base(commandSource, CommandType.MoveCreature.ToString(), battleInfo, battleTargetInfo, 0, parentBattleLogData)
		{
		}

		/// <summary>
		/// Moves the unit to the given cell, which may be on the other user's field.
		/// </summary>
		public MoveCreatureCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, BattleTargetInfo destinationBattleTargetInfo)
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData)
		{
			this.destinationBattleTargetInfo = destinationBattleTargetInfo;
		}

		/// <summary>
		/// Stays 0 when built without a destination index.
		/// </summary>
		public uint destinationFieldIndex { get; private set; }
		/// <summary>
		/// Stays null unless the BattleTargetInfo destination constructor is used.
		/// </summary>
		public BattleTargetInfo destinationBattleTargetInfo { get; private set; }
	}
}
