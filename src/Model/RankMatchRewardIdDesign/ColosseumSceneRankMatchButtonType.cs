namespace Mana.Model.RankMatchRewardIdDesign
{
    /// <summary>
    /// コロシアム・ランクマッチボタン
    /// </summary>
    public enum ColosseumSceneRankMatchButtonType
    {
        // 未値
        Undef = 0,

        /// <summary>
        /// ゴールドラストマスター以下
        /// </summary>
        LegendMaster = 1,

        /// <summary>
        /// ロイヤルラストマスター以上
        /// </summary>
        RoyalMaster = 2,

        /// <summary>
        /// グランドマスターA以上
        /// </summary>
        GrandMaster = 3,

        /// <summary>
        /// Sランク
        /// </summary>
        SRank = 4
    }
}
