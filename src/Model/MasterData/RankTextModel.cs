/*
 * Read-only pairing of a rank ID with its display name, set by the two-argument constructor.
 */
using Mana.Library;

namespace Mana.Model.MasterData
{
    public class RankTextModel
    {
        public RankTextModel() { }
        public RankTextModel(uint id, string rankName)
        {
            this.ID = id;
            this.RankName = rankName;
        }

        public uint ID { get; private set; }
        public string RankName { get; private set; }          //ランクの表示名
    }
}
