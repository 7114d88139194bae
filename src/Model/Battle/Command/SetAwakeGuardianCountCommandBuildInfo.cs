namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// AwakeGuardianCount can only be set by subclasses.
	/// </summary>
	public class SetAwakeGuardianCountCommandBuildInfo : CommandBuildInfo
	{
		public uint AwakeGuardianCount { get; protected set; }
	}
}
