/*
 * A plain, settable copy of one card text row: a card ID, an artist name and flavor text, with the
 * ID also available as a decimal string.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    public class CardTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
    {
        public CardTextMasterEntry()
        {
        }

        public string IDAsString => ID.ToString();

        /// <summary>
        /// カードID
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// イラストレーター
        /// </summary>
        public string? ArtistName { get; set; }

        /// <summary>
        /// 背景テキスト
        /// </summary>
        public string? FlavorText { get; set; }

        /// <summary>
        /// Copies all three fields from the raw row at once. Strings missing in the buffer stay
        /// null.
        /// </summary>
        public static CardTextMasterEntry Create(CardTextMasterRawEntry source)
        {
            return new CardTextMasterEntry
            {
                ID = source.ID,
                ArtistName = source.ArtistName,
                FlavorText = source.FlavorText,
            };
        }
    }
}
