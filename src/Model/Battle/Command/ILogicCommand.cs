/*
 * Logic command contract: a GroupId and an Execute that returns a LogicCommandResultInfo.
 */
namespace Mana.Model.Battle.Command
{
    public interface ILogicCommand
    {
        uint GroupId { get; }

        LogicCommandResultInfo Execute();
    }
}
