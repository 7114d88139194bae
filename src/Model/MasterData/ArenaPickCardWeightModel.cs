/*
 * Master data pairing an ID with one weight. The weight is kept in a readonly guard wrapper,
 * written through its Value and read back by implicit conversion.
 */
namespace Mana.Model.MasterData
{
    public class ArenaPickCardWeightModel
    {
        private readonly GuardProperty.GuardUint _Weight = new GuardProperty.GuardUint();

        public ArenaPickCardWeightModel()
        { }

        public ArenaPickCardWeightModel(uint id, uint weight)
        {
            ID = id;
            Weight = weight;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> 重み </summary>
        public uint Weight
        {
            get { return _Weight; }
            private set { _Weight.Value = value; }
        }
    }
}
