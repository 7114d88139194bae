/*
 * Same shape as DeckRecipeLabelModel: a uint ID and a name string, with private setters that only
 * the constructor uses.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class DeckRecipeLabelTextModel
    {
        public DeckRecipeLabelTextModel()
        {
        }

        public DeckRecipeLabelTextModel(uint id, string name)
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
