namespace Mana.Model.Arena
{
    /// <summary>
    /// アリーナレートを算出するクラス
    /// </summary>
    public class ArenaRateCalculator
    {
        /// <summary>
        /// 勝ち数
        /// </summary>
        private int _winCount;
        /// <summary>
        /// 負け数
        /// </summary>
        private int _loseCount;
        /// <summary>
        /// 負け数の上限
        /// </summary>
        private int _loseCountCap;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="winCount">勝ち数</param>
        /// <param name="loseCount">負け数</param>
        /// <param name="loseNumCap">負け数の上限</param>
        public ArenaRateCalculator(int winCount, int loseCount, int loseNumCap)
        {
            _winCount = winCount;
            _loseCount = loseCount;
            _loseCountCap = loseNumCap;
        }

        /// <summary>
        /// レートを取得する
        /// </summary>
        public int GetRate()
        {
            // Each extra win adds a full cap and each loss subtracts 1. For example, 3 wins, 2
            // losses and a cap of 5 give (3+1)*5-2 = 18.
            return (_winCount + 1) * _loseCountCap - _loseCount;
        }
    }
}
