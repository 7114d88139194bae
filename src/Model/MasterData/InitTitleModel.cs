/*
 * Read-only pairing of a row ID with a title ID, set once by the two-argument constructor; the
 * empty constructor leaves both at zero.
 */
using Mana.Model;

namespace Mana.Model.MasterData
{
    public class InitTitleModel
    {
        public InitTitleModel() { }

        public InitTitleModel(uint id, uint titleId)
        {
            this.ID = id;
            this.TitleId = titleId;
        }

        public uint ID { get; private set; }
        public uint TitleId { get; private set; }
    }
}
