namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Both values are unsigned, so a turn count or guardian id is never negative.
    /// </summary>
    public class AwakeGuardianCommandBuildInfo : CommandBuildInfo
    {
        public uint AwakeTurnCount { get; protected set; }
        public uint AwakeGuardianId { get; protected set; }
    }
}
