/*
 * Adds one scripted move ahead of the evaluation-function search. When ActionCount is zero,
 * guardian power is usable and the hand's total cost exceeds the current mana, it uses guardian
 * power on its own guardian; otherwise the base search decides.
 */
using System.Linq;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.CPU
{
    public class Guardian_599_AILogic : EvaluationFunctionAILogic
    {
        public Guardian_599_AILogic() : base()
        {
        }
        
        public Guardian_599_AILogic(CpuFeatureModel cpuFeatureModel) : base(cpuFeatureModel)
        {
        }

        /// <summary>
        /// The scripted check only runs when ActionCount is zero; if it returns null, the base
        /// search is used.
        /// </summary>
        public override CPUActionInfo Think(BattleInfo battleInfo)
        {
            CPUActionInfo cpuActionInfo = null;

            // 自分の手持ちのカードを全て使って出してコストを使い切った時にガーディアンパワーを使える時は使う
            if (ActionCount == 0)
            {
                cpuActionInfo = _SpecificAction(battleInfo);
            }


            if (cpuActionInfo != null)
            {
                return cpuActionInfo;
            }

            return base.Think(battleInfo);
        }

        private CPUActionInfo _SpecificAction(BattleInfo battleInfo)
        {
            var cpuUser = battleInfo.OpponentUser;

            if (!cpuUser.CanUseGuardianPower())
            {
                return null;
            }

            var handCpardInfoList = cpuUser.CardInfoListInHand;

            var handAllCardCost = (int)handCpardInfoList.Sum((CardInfo cardInfo) =>
            {
                return cardInfo.Cost;
            });

            // Guardian power is only used when the mana cannot pay for the whole hand. Cards
            // costing 3 and 4 sum to 7, so with 5 mana guardian power is used; with 7 mana this
            // returns null.
            if (handAllCardCost <= cpuUser.CurrentMana)
            {
                return null;
            }

            // The CPU user's id is both actor and target, so the power is aimed at the CPU's own
            // guardian.
            var guardianBattleTargetInfo = new BattleTargetInfo(cpuUser.UserId, cpuUser.UserId);
            var cpuActionInfo = CPUActionInfo.CreateUseGuardianPowerAction(guardianBattleTargetInfo);
            return cpuActionInfo;
        }

        /// <summary>
        /// ログの吐き出し
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        [System.Diagnostics.Conditional("ENABLED_LOG")]
        public new void Log(string format, params object[] args)
        {
        }
    }
}
