/*
 * Holds one skill text row keyed by a uint ID. Create builds it by copying ID and Description from
 * a SkillTextMasterRawEntry, and IDAsString gives the ID as decimal text.
 */
namespace Mana.Dao.MasterData
{
    public class SkillTextMasterEntry : TeldaRel.Transaction.IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
    {
        public SkillTextMasterEntry() { }

        public string IDAsString { get { return this.ID.ToString(); } }


        public uint ID { get; set; }

        public string Description { get; set; }

        public static SkillTextMasterEntry Create(SkillTextMasterRawEntry source)
        {
            return new SkillTextMasterEntry() {
                ID = source.ID,
                Description = source.Description,
            };
        }
    }
}
