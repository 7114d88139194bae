/*
 * Read-only holder for a rank match's ID, name, description and rule text, set by the
 * four-argument constructor.
 */
using Mana.Library;

namespace Mana.Model.MasterData
{
    public class RankMatchTextModel
    {
        public RankMatchTextModel() { }

        public RankMatchTextModel(uint id, string name, string description, string rule)
        {
            this.ID = id;
            this.Name = name;
            this.Description = description;
            this.Rule = rule;
        }

        public uint ID { get; private set; }
        public string Name { get; private set; }            //名前
        public string Description { get; private set; }     //説明
        public string Rule { get; private set; }            //ルール
    }
}
