/*
 * Pairs a uint ID with a name. Both are set once by the two-argument constructor and otherwise
 * stay at 0 and null.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class DeckRecipeLabelModel
    {
        public DeckRecipeLabelModel()
        {
        }

        public DeckRecipeLabelModel(uint id, string name)
        {
            ID = id;
            Name = name;
        }

        public uint ID
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }
    }
}
