using Mana.Model.Battle.BattleLog;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Destroys the terrain at the target cell (DestroyTerrain command). Replace is true when a new
	/// terrain takes its place, so the view skips the empty-cell animation.
	/// </summary>
	public class DestroyTerrainCommandBuildInfo : CommandBuildInfo
	{
		public DestroyTerrainCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint groupId = 0, BattleLogData battleLogData = null, bool replace = false)
			: base(commandSource, CommandType.DestroyTerrain.ToString(), battleInfo, battleTargetInfo, groupId, battleLogData)
		{
			Replace = replace;
		}

		public bool Replace { get; private set; }
	}
}
