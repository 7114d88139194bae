/*
 * Read-only pairing of an item set ID with a display name, set by the two-argument constructor.
 */
namespace Mana.Model.MasterData
{
    public class ProductItemSetTextModel
    {
        public ProductItemSetTextModel() { }

        public ProductItemSetTextModel(uint id, string name)
        {
            this.ID = id;
            this.Name = name;
        }

        public uint ID { get; private set; }
        public string Name { get; private set; }
    }
}
