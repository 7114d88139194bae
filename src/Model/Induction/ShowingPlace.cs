namespace Mana.Model.Induction
{
    /// <summary>
    /// RankMatchResult follows WorldSelect = 1, so it is 2; 0 is unnamed.
    /// </summary>
    public enum ShowingPlace
    {
        /// <summary>
        /// ワールド選択
        /// </summary>
        WorldSelect = 1,

        /// <summary>
        /// ランクマッチ終了画面
        /// </summary>
        RankMatchResult,
    }
}
