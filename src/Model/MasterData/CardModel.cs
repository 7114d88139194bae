/*
 * Holds one card record: its status link, the dust counts for buying and selling, image, animation
 * and voice IDs, expansion and serial numbers, and text such as the release date, artist name and
 * flavor text. Every setter is private, so only the constructor assigns values. Five values are
 * kept in GuardProperty wrappers instead of plain auto-properties: ID, CardStatusId, IsGolden and
 * the two dust counts. The rest are ordinary auto-properties. The parameterless constructor
 * assigns nothing, so every string stays null.
 */
using UniRx;
using Mana.Model.Card;

namespace Mana.Model.MasterData
{
    public class CardModel
    {
        public CardModel()
        {
        }

        /// <summary>
        /// The constructor writes through the private setters, so the wrapped values reach their
        /// wrappers through Value. ReleaseDate is kept as the raw string and is not parsed here.
        /// </summary>
        public CardModel(uint id, uint cardStatusId, bool isGolden, int dustNumForBuy, int dustNumForSell, uint imageId, uint summonAnimationId, uint flavorTextVoiceId, uint expansionId, uint serialId, string releaseDate, string attackVoiceName, string summonVoiceName, string deathVoiceName, string artistName, string flavorText)
        {
            ID = id;
            CardStatusId = cardStatusId;
            IsGolden = isGolden;
            DustNumForBuy = dustNumForBuy;
            DustNumForSell = dustNumForSell;
            ImageId = imageId;
            SummonAnimationId = summonAnimationId;
            FlavorTextVoiceId = flavorTextVoiceId;
            ExpansionId = expansionId;
            SerialId = serialId;
            ReleaseDate = releaseDate;
            AttackVoiceName = attackVoiceName;
            SummonVoiceName = summonVoiceName;
            DeathVoiceName = deathVoiceName;
            ArtistName = artistName;
            FlavorText = flavorText;
        }

        /// <summary>
        /// Each wrapper is created in its field initializer, which runs before any constructor
        /// body, so the setters never write to a null wrapper.
        /// </summary>
        private GuardProperty.GuardUint _ID = new GuardProperty.GuardUint();

        public uint ID
        {
            // Reads turn the wrapper back into a uint with an explicit cast, and writes go through
            // Value, so no separate plain field holds the number.
            get { return (uint)_ID; }
            private set { _ID.Value = value; }
        }

        private GuardProperty.GuardUint _CardStatusId = new GuardProperty.GuardUint();

        public uint CardStatusId
        {
            get { return (uint)_CardStatusId; }
            private set { _CardStatusId.Value = value; }
        }

        private GuardProperty.GuardBool _IsGolden = new GuardProperty.GuardBool();

        public bool IsGolden
        {
            get { return (bool)_IsGolden; }
            private set { _IsGolden.Value = value; }
        }

        private GuardProperty.GuardInt _DustNumForBuy = new GuardProperty.GuardInt();

        public int DustNumForBuy
        {
            get { return (int)_DustNumForBuy; }
            private set { _DustNumForBuy.Value = value; }
        }

        private GuardProperty.GuardInt _DustNumForSell = new GuardProperty.GuardInt();

        public int DustNumForSell
        {
            get { return (int)_DustNumForSell; }
            private set { _DustNumForSell.Value = value; }
        }

        /// <summary>
        /// From here on the properties are plain auto-properties with no wrapper.
        /// </summary>
        public uint ImageId
        {
            get;
            private set;
        }

        public uint SummonAnimationId
        {
            get;
            private set;
        }

        public uint FlavorTextVoiceId
        {
            get;
            private set;
        }

        public uint ExpansionId
        {
            get;
            private set;
        }

        public uint SerialId
        {
            get;
            private set;
        }

        public string ReleaseDate
        {
            get;
            private set;
        }

        public string AttackVoiceName
        {
            get;
            private set;
        }

        public string SummonVoiceName
        {
            get;
            private set;
        }

        public string DeathVoiceName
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
