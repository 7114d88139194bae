namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// DeltaMana is signed, so one command can either add or remove mana.
    /// </summary>
    public class ChangeManaCommandBuildInfo : CommandBuildInfo
    {
        /// <summary>
        /// 加算するマナの量
        /// </summary>
        public int DeltaMana { get; private set; }
    }
}
