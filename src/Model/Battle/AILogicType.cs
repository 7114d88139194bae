namespace Mana.Model.Battle
{
    /// <summary>
    /// Evaluation:思考する
    /// Manual: 手動設定に従う
    /// </summary>
    public enum AILogicType
    {
        /// <summary>
        /// Evaluation runs the evaluator-driven thinking path.
        /// </summary>
        Evaluation = 1,
        /// <summary>
        /// Manual follows hand-set steps instead of evaluation.
        /// </summary>
        Manual = 2
    }
}
