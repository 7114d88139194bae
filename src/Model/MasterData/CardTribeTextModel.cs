/*
 * Same shape as CardTribeModel: a uint ID and a name, fixed by the constructor and left at 0 and
 * null by the parameterless one.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CardTribeTextModel
    {
        public CardTribeTextModel()
        {
        }

        public CardTribeTextModel(uint id, string name)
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
