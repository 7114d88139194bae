/*
 * Pairs a uint ID with a name. Both setters are private, so only the two-argument constructor
 * gives them values.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CardTribeModel
    {
        public CardTribeModel()
        {
        }

        public CardTribeModel(uint id, string name)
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
