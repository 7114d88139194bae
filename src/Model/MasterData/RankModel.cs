/*
 * Describes one rank: its star base number, display name, the IDs of the next and previous ranks,
 * and the rank ID and starting star count for the next season. The ID fields link each row to
 * other rank rows, and nothing here checks that those rows exist.
 */
using Mana.Library;

namespace Mana.Model.MasterData
{
    public class RankModel
    {
        public RankModel() { }
        /// <summary>
        /// Stores every argument unchanged; the empty constructor leaves all IDs and star counts at
        /// 0 and the name null.
        /// </summary>
        public RankModel(uint id, int starBaseNum, uint nextRankId, uint previousRankId, uint nextInitRankId, int nextInitStarNum, string rankName)
        {
            this.ID = id;
            this.StarBaseNum = starBaseNum;
            this.NextRankId = nextRankId;
            this.PreviousRankId = previousRankId;
            this.NextInitRankId = nextInitRankId;
            this.NextInitStarNum = nextInitStarNum;
            this.RankName = rankName;
        }

        public uint ID { get; private set; }
        public int StarBaseNum { get; private set; }      //消費スター
        public uint NextRankId { get; private set; }       //次のランクID
        public uint PreviousRankId { get; private set; }   //以前のランクID
        public uint NextInitRankId { get; private set; }      //次のシーズンのランクID
        public int NextInitStarNum { get; private set; }      //次のシーズンでの初期スター数
        public string RankName { get; private set; }          //ランクの表示名
    }
}
