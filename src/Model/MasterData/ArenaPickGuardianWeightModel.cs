/*
 * Same ID-and-weight shape as the card weight row, here for guardians. The weight sits in a
 * readonly guard wrapper, is set once by the constructor and is read through implicit conversion.
 */
namespace Mana.Model.MasterData
{
    public class ArenaPickGuardianWeightModel
    {
        private readonly GuardProperty.GuardUint _Weight = new GuardProperty.GuardUint();

        public ArenaPickGuardianWeightModel()
        { }

        public ArenaPickGuardianWeightModel(uint id, uint weight)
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
