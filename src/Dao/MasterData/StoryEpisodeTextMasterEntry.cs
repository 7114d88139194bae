/*
 * Holds one episode's display text keyed by a uint ID: a name and a circle icon text. Create
 * copies each field from a StoryEpisodeTextMasterRawEntry into a new entry.
 */
namespace Mana.Dao.MasterData
{
    public class StoryEpisodeTextMasterEntry : TeldaRel.Transaction.IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
    {
        public StoryEpisodeTextMasterEntry() { }

        public string IDAsString { get { return this.ID.ToString(); } }


        public uint ID { get; set; }

        public string Name { get; set; }

        public string CircleIconText { get; set; }

        public static StoryEpisodeTextMasterEntry Create(StoryEpisodeTextMasterRawEntry source)
        {
            var newEntry = new StoryEpisodeTextMasterEntry();
            newEntry.ID = source.ID;
            newEntry.Name = source.Name;
            // A null CircleIconText on the source leaves the entry's value null as well.
            if (source.CircleIconText != null)
            {
                newEntry.CircleIconText = source.CircleIconText;
            }
            else
            {
                newEntry.CircleIconText = null;
            }
            return newEntry;
        }
    }
}
