
/*
 * Placeholder command whose execution returns one result entry with an empty skill name, group ID
 * 0 and a null final argument.
 */
namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// コマンドを実装中にnullを無くしたい時に使う
    /// </summary>
    public class NotImplementedCommand : LogicCommandBase
    {
        public NotImplementedCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
        }

        protected override LogicCommandResultInfo _Execute()
        {
            return new LogicCommandResultInfo(new LogicResultData(string.Empty, _commandSource, _battleInfo, _battleTargetInfo, 0, null), false);
        }
    }
}
