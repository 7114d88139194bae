using System.Linq;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.CPU
{
    /// <summary>
    /// Scores a battle state for the CPU (the opponent user) with the coefficients of a CPU
    /// feature: life, hand size, units on the board, their total power and life, and the board
    /// columns held, for the player and for the CPU each. A higher total is better for the CPU.
    /// </summary>
    public class Evaluator
    {
        public class Evaluation
        {
            public int TotalPoint { get; set; }
        }

        private readonly CpuFeatureModel _feature;

        public Evaluator(CpuFeatureModel feature)
        {
            _feature = feature;
        }

        public Evaluation Evaluate(BattleInfo battleInfo)
        {
            var player = battleInfo.SelfUser;
            var cpu = battleInfo.OpponentUser;
            int point = 0;
            point += _feature.PlayerLifeCoefficient * (int)player.GetCurrentLife();
            point += _feature.CpuLifeCoefficient * (int)cpu.GetCurrentLife();
            point += _feature.PlayerHandCoefficient * player.RemainingCardNumInHand();
            point += _feature.CpuHandCoefficient * cpu.RemainingCardNumInHand();
            point += _feature.PlayerBoardUnitNumCoefficient * player.AliveUnitCardList().Count;
            point += _feature.CpuBoardUnitNumCoefficient * cpu.AliveUnitCardList().Count;
            point += _feature.PlayerBoardTotalStatsCoefficient * _TotalStats(player);
            point += _feature.CpuBoardTotalStatsCoefficient * _TotalStats(cpu);
            point += _feature.PlayerBoardLineCoefficient * _LineNum(player);
            point += _feature.CpuBoardLineCoefficient * _LineNum(cpu);
            return new Evaluation { TotalPoint = point };
        }

        private static int _TotalStats(BattleUser user)
        {
            return user.AliveUnitCardList().Sum(card => (int)card.GetCurrentPower() + (int)card.GetCurrentLife());
        }

        private static int _LineNum(BattleUser user)
        {
            return user.AliveUserCardFieldIndexList().Select(index => index % (uint)Config.FIELD_CARD_COLUMN).Distinct().Count();
        }
    }
}
