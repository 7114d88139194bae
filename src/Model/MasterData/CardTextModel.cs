/*
 * Holds an ID with an artist name and flavor text, the same two strings CardModel also carries.
 * The parameterless constructor leaves both strings null.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class CardTextModel
    {
        public CardTextModel()
        {
        }

        public CardTextModel(uint id, string artistName, string flavorText)
        {
            ID = id;
            ArtistName = artistName;
            FlavorText = flavorText;
        }

        public uint ID
        {
            get;
            private set;
        }

        public string ArtistName
        {
            get;
            private set;
        }

        public string FlavorText
        {
            get;
            private set;
        }
    }
}
