/*
 * Holds one plain title text row, an ID and a name, filled from a FlatBuffers row by Create.
 */
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine.Scripting;
using MIDEFEN.Repository;

using Mana.Dao.MasterData;

namespace Mana.Dao.MasterData
{
    public class TitleTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
    {
        public TitleTextMasterEntry()
        {
        }

        public string IDAsString => ID.ToString();

        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// 称号名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Copies both fields once; Name is null when the row has no name field, and ID is 0 when
        /// it has no ID field.
        /// </summary>
        public static TitleTextMasterEntry Create(TitleTextMasterRawEntry source)
        {
            return new TitleTextMasterEntry
            {
                ID = source.ID,
                Name = source.Name,
            };
        }
    }

}
