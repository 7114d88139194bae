using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
	public partial class MoveCreatureCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Stores destFieldIndex. destinationBattleTargetInfo is left unset by this constructor.
		/// </summary>
		public MoveCreatureCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLogData parentBattleLogData, uint destFieldIndex) 
			: this(commandSource, battleInfo, battleTargetInfo, parentBattleLogData)
		{
			destinationFieldIndex = destFieldIndex;
		}

		public uint destinationFieldIndex { get; private set; }
		public BattleTargetInfo destinationBattleTargetInfo { get; private set; }
	}
}
