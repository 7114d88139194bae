/*
 * Board evaluator: Evaluate returns a signed int score for a given BattleInfo.
 */
namespace Mana.Model.Battle
{
    /// <summary>
    /// 盤面の優劣を評価する
    /// </summary>
    public interface IEvaluator
    {
        int Evaluate(BattleInfo battlenfo);
    }
}
