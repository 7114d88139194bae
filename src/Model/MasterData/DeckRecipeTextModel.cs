/*
 * Holds the four text fields that DeckRecipeModel also stores: name, title, description and URL,
 * keyed by a uint ID. The five-argument constructor sets them; the parameterless one leaves all
 * four strings null.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class DeckRecipeTextModel
    {
        public DeckRecipeTextModel()
        {
        }

        public DeckRecipeTextModel(uint id, string name, string title, string description, string url)
        {
            ID = id;
            Name = name;
            Title = title;
            Description = description;
            Url = url;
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

        public string Title
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string Url
        {
            get;
            private set;
        }
    }
}
