namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// SwapTargetInfo can only be set by subclasses.
	/// </summary>
	public class SwapCommandBuildInfo : CommandBuildInfo
	{
		public BattleTargetInfo SwapTargetInfo { get; protected set; }
	}
}
