/*
 * Holds one set of integer weights: a player-side and a CPU-side weight for each of five board
 * measures, namely life, hand, unit count, total stats and lines. Only the constructor sets them.
 * The class does no arithmetic itself, so how the weights combine is decided by the code that
 * reads the record.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CpuFeatureModel
    {
        public CpuFeatureModel()
        {
        }

        /// <summary>
        /// Arguments arrive in player/CPU pairs per measure, in the order life, hand, unit count,
        /// total stats, lines. Every parameter is an int, so swapping a pair's order would compile
        /// and silently exchange the two sides.
        /// </summary>
        public CpuFeatureModel(uint id, int playerLifeCoefficient, int cpuLifeCoefficient, int playerHandCoefficient, int cpuHandCoefficient, int playerBoardUnitNumCoefficient, int cpuBoardUnitNumCoefficient, int playerBoardTotalStatsCoefficient, int cpuBoardTotalStatsCoefficient, int playerBoardLineCoefficient, int cpuBoardLineCoefficient)
        {
            ID = id;
            PlayerLifeCoefficient = playerLifeCoefficient;
            CpuLifeCoefficient = cpuLifeCoefficient;
            PlayerHandCoefficient = playerHandCoefficient;
            CpuHandCoefficient = cpuHandCoefficient;
            PlayerBoardUnitNumCoefficient = playerBoardUnitNumCoefficient;
            CpuBoardUnitNumCoefficient = cpuBoardUnitNumCoefficient;
            PlayerBoardTotalStatsCoefficient = playerBoardTotalStatsCoefficient;
            CpuBoardTotalStatsCoefficient = cpuBoardTotalStatsCoefficient;
            PlayerBoardLineCoefficient = playerBoardLineCoefficient;
            CpuBoardLineCoefficient = cpuBoardLineCoefficient;
        }

        public uint ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Coefficients are signed, so negative weights can be stored, and no clamping is applied.
        /// </summary>
        public int PlayerLifeCoefficient
        {
            get;
            private set;
        }

        public int CpuLifeCoefficient
        {
            get;
            private set;
        }

        public int PlayerHandCoefficient
        {
            get;
            private set;
        }

        public int CpuHandCoefficient
        {
            get;
            private set;
        }

        public int PlayerBoardUnitNumCoefficient
        {
            get;
            private set;
        }

        public int CpuBoardUnitNumCoefficient
        {
            get;
            private set;
        }

        public int PlayerBoardTotalStatsCoefficient
        {
            get;
            private set;
        }

        public int CpuBoardTotalStatsCoefficient
        {
            get;
            private set;
        }

        public int PlayerBoardLineCoefficient
        {
            get;
            private set;
        }

        public int CpuBoardLineCoefficient
        {
            get;
            private set;
        }
    }
}
