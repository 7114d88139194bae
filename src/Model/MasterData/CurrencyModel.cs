/*
 * Holds a currency record: ID, name, description and a MaxCount cap stored as a uint. The class
 * only stores the cap and does not clamp any amount against it.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CurrencyModel
    {
        public CurrencyModel()
        {
        }

        public CurrencyModel(uint id, string name, string description, uint maxCount)
        {
            ID = id;
            Name = name;
            Description = description;
            MaxCount = maxCount;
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

        public string Description
        {
            get;
            private set;
        }

        public uint MaxCount
        {
            get;
            private set;
        }
    }
}
