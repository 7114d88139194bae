namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Command build info that carries integer arguments.
    /// </summary>
    public class CommandBuildIntegerInfo : CommandBuildInfo
    {
        /// <summary>
        /// Public, mutable and may be null, so readers must check length before use.
        /// </summary>
        public int[] Values;
    }
}
