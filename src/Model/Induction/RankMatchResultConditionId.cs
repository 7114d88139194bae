namespace Mana.Model.Induction
{
    /// <summary>
    /// ランクマッチ結果条件ID
    /// </summary>
    public enum RankMatchResultConditionId : uint
    {
        // 未値
        Undef = 0,

        //--- 敗北 ---
        // ゴールドラストマスターで勝率50%未満
        LoseAndRankAndWinningRateBelowThreshold = 10001,

        //--- 敗北 ---
        // ダンジョン未クリア
        LoseAndRankAndWinningRateBelowThresholdAndClearedDojo = 20001,
        // 道場導線表示済み
        LoseAndRankAndWinningRateBelowThresholdAndShowedDojoInduction = 20002,
    }
}
