/*
 * Read-only holder for a mission's ID, title and description, set by the three-argument
 * constructor; the empty constructor leaves the ID at 0 and both strings null.
 */
namespace Mana.Model.MasterData
{
    public class MissionTextModel
    {
        public MissionTextModel() { }

        public MissionTextModel(uint id, string title, string description)
        {
            this.ID = id;
            this.Title = title;
            this.Description = description;
        }

        public uint ID { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
    }
}
