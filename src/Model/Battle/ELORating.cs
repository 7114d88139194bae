/*
 * Computes the next Elo rating with K = 32. The result is truncated toward zero and floored at 0;
 * for example, 1500 beating 1500 gives 1500 + 32 × 0.5 = 1516.
 */
using System;

namespace Mana.Model.Battle
{
    public class ELORating
    {
        public ELORating()
        {
        }

        public int CalcNextRate(int selfRate, int oppoRate, bool isWin)
        {
            double expectedRate = 1.0d / (1 + Math.Pow(10, ((oppoRate - selfRate) / 400f))); // 勝率を求める
            float resultValue = isWin ? 1.0f : 0.0f;  // 目標点数

            var nextRate = selfRate + 32 * (resultValue - expectedRate); // 補正値Kは32を定数とした
            int intNextRate = (int) nextRate;
            return Math.Max(intNextRate, 0);
        }
    }
}
