/*
 * CPU AI contract: Think receives a BattleInfo and returns a CPUActionInfo.
 */
namespace Mana.Model.Battle.CPU
{
    public interface ICPUAILogic
    {
        CPUActionInfo Think(BattleInfo battleInfo);
    }
}
