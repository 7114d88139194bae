/*
 * Holds one tutorial battle animation text row: an ID plus a main text and a sub text for each of
 * three views, filled from a raw FlatBuffers row by Create.
 */
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine.Scripting;
using MIDEFEN.Repository;

using Mana.Dao.MasterData;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// Implements the entry side of the FlatBuffers DAO contract keyed by uint. All properties have
    /// public setters, so a created entry can be changed afterwards.
    /// </summary>
    public class TutorialBattleAnimationTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
    {
        public TutorialBattleAnimationTextMasterEntry()
        {
        }

        /// <summary>
        /// Gives the ID as decimal text, so 42 gives "42".
        /// </summary>
        public string IDAsString => ID.ToString();

        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// ViewMainText1
        /// </summary>
        public string ViewMainText1 { get; set; }

        /// <summary>
        /// ViewSubText1
        /// </summary>
        public string ViewSubText1 { get; set; }

        /// <summary>
        /// ViewMainText2
        /// </summary>
        public string ViewMainText2 { get; set; }

        /// <summary>
        /// ViewSubText2
        /// </summary>
        public string ViewSubText2 { get; set; }

        /// <summary>
        /// ViewMainText3
        /// </summary>
        public string ViewMainText3 { get; set; }

        /// <summary>
        /// ViewSubText3
        /// </summary>
        public string ViewSubText3 { get; set; }
        /// <summary>
        /// Copies ID as it is, then copies each of the six texts through a null check. In both
        /// branches the property ends up equal to what the source returned, so a text the source
        /// gives as null stays null.
        /// </summary>
        public static TutorialBattleAnimationTextMasterEntry Create(TutorialBattleAnimationTextMasterRawEntry source)
        {
            var entry =  new TutorialBattleAnimationTextMasterEntry
            {
                ID = source.ID,
            };
            if (source.ViewMainText1 != null)
            {
                entry.ViewMainText1 = source.ViewMainText1;
            }
            else
            {
                entry.ViewMainText1 = null;
            }
            if (source.ViewSubText1 != null)
            {
                entry.ViewSubText1 = source.ViewSubText1;
            }
            else
            {
                entry.ViewSubText1 = null;
            }
            if (source.ViewMainText2 != null)
            {
                entry.ViewMainText2 = source.ViewMainText2;
            }
            else
            {
                entry.ViewMainText2 = null;
            }
            if (source.ViewSubText2 != null)
            {
                entry.ViewSubText2 = source.ViewSubText2;
            }
            else
            {
                entry.ViewSubText2 = null;
            }
            if (source.ViewMainText3 != null)
            {
                entry.ViewMainText3 = source.ViewMainText3;
            }
            else
            {
                entry.ViewMainText3 = null;
            }
            if (source.ViewSubText3 != null)
            {
                entry.ViewSubText3 = source.ViewSubText3;
            }
            else
            {
                entry.ViewSubText3 = null;
            }
            return entry;
        }
    }

}
