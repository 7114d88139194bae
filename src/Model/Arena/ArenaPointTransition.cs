namespace Mana.Model.Arena
{
    /// <summary>
    /// 勝ち数・負け数の遷移を表すクラス
    /// </summary>
    public class ArenaPointTransition
    {
        /// <summary>
        /// 前の勝ち数
        /// </summary>
        public readonly int beforeWinCount;
        /// <summary>
        /// 後の勝ち数
        /// </summary>
        public readonly int afterWinCount;
        /// <summary>
        /// 前の負け数
        /// </summary>
        public readonly int beforeLoseCount;
        /// <summary>
        /// 後の負け数
        /// </summary>
        public readonly int afterLoseCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="beforeWinCount">前の勝ち数</param>
        /// <param name="afterWinCount">後の勝ち数</param>
        /// <param name="beforeLoseCount">前の負け数</param>
        /// <param name="afterLoseCount">後の負け数</param>
        public ArenaPointTransition(int beforeWinCount, int afterWinCount, int beforeLoseCount, int afterLoseCount)
        {
            this.beforeWinCount = beforeWinCount;
            this.afterWinCount = afterWinCount;
            this.beforeLoseCount = beforeLoseCount;
            this.afterLoseCount = afterLoseCount;
        }

        /// <summary>
        /// 変動したか
        /// </summary>
        public bool HasDifference
        {
            // True when either count changed, even if the other stayed the same.
            get { return this.beforeWinCount != this.afterWinCount || this.beforeLoseCount != this.afterLoseCount; }
        }

        /// <summary>
        /// 勝ち数の変動
        /// </summary>
        public int WinCountDifference
        {
            // Positive when wins increased. For example, going from 3 to 5 wins gives 2.
            get { return this.afterWinCount - this.beforeWinCount; }
        }

        /// <summary>
        /// 負け数の変動
        /// </summary>
        public int LoseCountDifference
        {
            get { return this.afterLoseCount - this.beforeLoseCount; }
        }
    }
}
