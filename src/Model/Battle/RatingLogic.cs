/*
 * Computes a player's new rating after a match with an Elo-style expected-score formula. Both
 * constructors funnel into _RatingLogic, which stores the tuning values and replaces any zero K or
 * Z with the defaults 32 and 400. CalcManaRate uses the Elo constants when both rates reach the
 * threshold and otherwise the win or lose Mana constants, and it applies the guarantee clamp only
 * in that second case. CalcDefaultELORate always uses the defaults. Both methods return the new
 * rating, never below zero.
 */
using System;
using Mana.Repository.MasterData;

namespace Mana.Model.Battle
{
    public class RatingLogic
    {
        /// <summary>
        /// K and Z used for wins and for losses outside the Elo band; a zero passed in is replaced
        /// by the default.
        /// </summary>
        private uint _manaRateWinK;
        private uint _manaRateWinZ;
        private uint _manaRateLoseK;
        private uint _manaRateLoseZ;
        /// <summary>
        /// Guarantee points bound the non-Elo change: the increase value is a floor on gains and
        /// the decrease value a cap on losses, with zero meaning no cap.
        /// </summary>
        private uint _manaRateIncreaseGuaranteePoint;
        private uint _manaRateDecreaseGuaranteePoint;
        /// <summary>
        /// Rate that both players must reach for the Elo constants to apply; zero turns that mode
        /// off.
        /// </summary>
        private uint _eloRateChangeThreshold;
        private uint _eloRateK;
        private uint _eloRateZ;

        // デフォルトのELORate値
        private readonly uint _defaultEloRateK = 32;
        private readonly uint _defaultEloRateZ = 400;

        public RatingLogic()
        {
            // Reads each tuning value from the master-data repository by key; a K or Z read as 0
            // falls back to the defaults inside _RatingLogic.
            var repository = new VariousRepository();

            _RatingLogic(
                manaRateWinK: repository.UintValue("MANA_RATE_WIN_K"),
                manaRateWinZ: repository.UintValue("MANA_RATE_WIN_Z"),
                manaRateLoseK: repository.UintValue("MANA_RATE_LOSE_K"),
                manaRateLoseZ: repository.UintValue("MANA_RATE_LOSE_Z"),
                manaRateIncreaseGuaranteePoint: repository.UintValue("MANA_RATE_INCREASE_GUARANTEE_POINT"),
                manaRateDecreaseGuaranteePoint: repository.UintValue("MANA_RATE_DECREASE_GUARANTEE_POINT"),
                eloRateChangeThreshold: repository.UintValue("ELO_RATE_CHANGE_THRESHOLD"),
                eloRateK: repository.UintValue("ELO_RATE_K"),
                eloRateZ: repository.UintValue("ELO_RATE_Z"));
        }

        public RatingLogic(uint manaRateWinK, uint manaRateWinZ, uint manaRateLoseK, uint manaRateLoseZ, uint manaRateIncreaseGuaranteePoint, uint manaRateDecreaseGuaranteePoint, uint eloRateChangeThreshold, uint eloRateK, uint eloRateZ)
        {
            _RatingLogic(
                manaRateWinK: manaRateWinK,
                manaRateWinZ: manaRateWinZ,
                manaRateLoseK: manaRateLoseK,
                manaRateLoseZ: manaRateLoseZ,
                manaRateIncreaseGuaranteePoint: manaRateIncreaseGuaranteePoint,
                manaRateDecreaseGuaranteePoint: manaRateDecreaseGuaranteePoint,
                eloRateChangeThreshold: eloRateChangeThreshold,
                eloRateK: eloRateK,
                eloRateZ: eloRateZ);
        }

        /// <summary>
        /// Shared body of both constructors. Only the four Mana K/Z values and the Elo K/Z values
        /// get defaults; the guarantee points and the threshold keep zero as meaning off.
        /// </summary>
        private void _RatingLogic(uint manaRateWinK, uint manaRateWinZ, uint manaRateLoseK, uint manaRateLoseZ, uint manaRateIncreaseGuaranteePoint, uint manaRateDecreaseGuaranteePoint, uint eloRateChangeThreshold, uint eloRateK, uint eloRateZ)
        {
            _manaRateWinK = manaRateWinK;
            _manaRateWinZ = manaRateWinZ;
            _manaRateLoseK = manaRateLoseK;
            _manaRateLoseZ = manaRateLoseZ;
            _manaRateIncreaseGuaranteePoint = manaRateIncreaseGuaranteePoint;
            _manaRateDecreaseGuaranteePoint = manaRateDecreaseGuaranteePoint;
            _eloRateChangeThreshold = eloRateChangeThreshold;

            // The Mana K/Z values reuse the Elo defaults, so a zero MANA_RATE_LOSE_K becomes 32.
            _manaRateWinK = _manaRateWinK == 0 ? _defaultEloRateK : _manaRateWinK;
            _manaRateWinZ = _manaRateWinZ == 0 ? _defaultEloRateZ : _manaRateWinZ;
            _manaRateLoseK = _manaRateLoseK == 0 ? _defaultEloRateK : _manaRateLoseK;
            _manaRateLoseZ = _manaRateLoseZ == 0 ? _defaultEloRateZ : _manaRateLoseZ;

            _eloRateK = eloRateK;
            _eloRateZ = eloRateZ;

            _eloRateK = _eloRateK == 0 ? _defaultEloRateK : _eloRateK;
            _eloRateZ = _eloRateZ == 0 ? _defaultEloRateZ : _eloRateZ;
        }

        /// <summary>
        /// Manaレートの増減値を算出する
        /// </summary>
        /// <param name="selfRate">自分のレート</param>
        /// <param name="oppoRate">相手のレート</param>
        /// <param name="isWin">自分の勝利かどうか</param>
        /// <returns>算出されたManaレートの増減値</returns>
        public int CalcManaRate(int selfRate, int oppoRate, bool isWin)
        {
            uint kValue;
            uint zValue;
            // Elo band: both rates are at or above the threshold, the same K/Z serve win and loss,
            // and no guarantee clamp follows.
            if (_IsEloRateMatch(selfRate, oppoRate))
            {
                kValue = _eloRateK;
                zValue = _eloRateZ;
            }
            else
            {
                kValue = isWin ? _manaRateWinK : _manaRateLoseK;
                zValue = isWin ? _manaRateWinZ : _manaRateLoseZ;
            }

            int pointDiff = _CalcELORateDiffPoint(kValue, zValue, selfRate, oppoRate, isWin);

            // Same test as above, so the clamp applies only outside the Elo band.
            if (!_IsEloRateMatch(selfRate, oppoRate))
            {
                pointDiff = _UpdateDiffPointByGuaranteePoint(pointDiff, isWin);
            }

            // Returns the updated rating rather than the delta, e.g. 1500 losing 16 gives 1484; a
            // result below zero is clamped to 0.
            var ratingResult = selfRate + pointDiff;
            return Math.Max(ratingResult, 0);
        }

        /// <summary>
        /// Plain Elo with K=32 and Z=400 whatever the configuration, and with no guarantee clamp;
        /// equal rates and a win give selfRate + 16.
        /// </summary>
        public int CalcDefaultELORate(int selfRate, int oppoRate, bool isWin)
        {
            int pointDiff = _CalcELORateDiffPoint(_defaultEloRateK, _defaultEloRateZ, selfRate, oppoRate, isWin);
            var ratingResult = selfRate + pointDiff;
            return Math.Max(ratingResult, 0);
        }

        /// <summary>
        /// ELORate適用のManaマッチかどうかを判定
        /// </summary>
        /// <param name="selfRate">自分のレート</param>
        /// <param name="oppoRate">相手のレート</param>
        /// <returns>マッチの可否</returns>
        private bool _IsEloRateMatch(int selfRate, int oppoRate)
        {
            // int is compared with uint as long, so a negative rate simply fails the test.
            return _eloRateChangeThreshold != 0
                && selfRate >= _eloRateChangeThreshold
                && oppoRate >= _eloRateChangeThreshold;
        }

        /// <summary>
        /// ELORateにおける増減分の値を算出する
        /// </summary>
        /// <param name="kValue">補正値</param>
        /// <param name="zValue">補正値</param>
        /// <param name="selfRate">自分のレート値</param>
        /// <param name="oppoRate">相手のレート値</param>
        /// <param name="isWin">自分が勝っているか</param>
        /// <returns>レート増減値</returns>
        private int _CalcELORateDiffPoint(uint kValue, uint zValue, int selfRate, int oppoRate, bool isWin)
        {
            // Expected score 1/(1+10^((opp−self)/Z)): self 1500 against opp 1700 with Z=400 gives
            // about 0.24.
            double expectationResult = 1 / (1 + Math.Pow(10, (oppoRate - selfRate) / (float)zValue));
            float winLoseResult = isWin ? 1.0f : 0.0f;
            // The int cast truncates toward zero: with K=32 the example above yields 24 on a win
            // (32×0.76) and −7 on a loss (−7.68).
            var ratingResult = (int)(kValue * (winLoseResult - expectationResult));
            return ratingResult;
        }

        /// <summary>
        /// ManaRate値の増減分の値を保障推移を加味して算出する
        /// </summary>
        /// <param name="pointDiff">補正前の増減分の値</param>
        /// <param name="isWin">自分が勝っているか</param>
        /// <returns>保障推移を反映した後の増減分の値</returns>
        private int _UpdateDiffPointByGuaranteePoint(int pointDiff, bool isWin)
        {
            // With no decrease guarantee, losses pass through unchanged.
            if (!isWin && _manaRateDecreaseGuaranteePoint == 0)
            {
                return pointDiff;
            }

            // For a win this is the increase guarantee used as a floor. For a loss, the unchecked
            // uint product (2^32−1)×d wraps to 2^32−d, which casts to int −d; with d=10, a −25
            // loss becomes −10.
            int guaranteePoint = (int)(isWin ? _manaRateIncreaseGuaranteePoint : uint.MaxValue * _manaRateDecreaseGuaranteePoint);
            return Math.Max(pointDiff, guaranteePoint);
        }
    }
}
