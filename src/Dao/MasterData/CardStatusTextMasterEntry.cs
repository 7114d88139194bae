/*
 * A plain, settable copy of one card status text row, holding an ID, a Name and the ID as a
 * decimal string.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    public class CardStatusTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
    {
        public CardStatusTextMasterEntry()
        {
        }

        public string IDAsString => ID.ToString();

        /// <summary>
        /// IDです
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// 名前です
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// Copies ID and Name out of the raw row once, so the returned object no longer reads the
        /// byte buffer on each access.
        /// </summary>
        public static CardStatusTextMasterEntry Create(CardStatusTextMasterRawEntry source)
        {
            return new CardStatusTextMasterEntry
            {
                ID = source.ID,
                Name = source.Name,
            };
        }
    }
}
