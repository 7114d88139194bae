/*
 * Pairs a uint ID with a name string. Only the two-argument constructor sets them; the
 * parameterless one leaves them at 0 and null.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CardStatusTextModel
    {
        public CardStatusTextModel()
        {
        }

        public CardStatusTextModel(uint id, string name)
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
