/*
 * Master data row with a pick count and five rarity weights for arena card picks. Every value
 * except the ID lives in a readonly guard wrapper: setters write the wrapper's Value, and getters
 * return the wrapper, which converts implicitly to the property type. Only the constructor assigns
 * values, so a row is fixed once built.
 */
namespace Mana.Model.MasterData
{
    public class ArenaPickCardRarityWeightModel
    {
        /// <summary>
        /// The wrapper references are readonly and are created with the object, so they are
        /// non-null even after the parameterless constructor; the values then are whatever a new
        /// wrapper holds.
        /// </summary>
        private readonly GuardProperty.GuardInt _PickCount = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardUint _Rarity1 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardUint _Rarity2 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardUint _Rarity3 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardUint _Rarity4 = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardUint _Rarity5 = new GuardProperty.GuardUint();

        public ArenaPickCardRarityWeightModel()
        { }

        public ArenaPickCardRarityWeightModel(uint id, int pickCount, uint rarity1, uint rarity2, uint rarity3, uint rarity4, uint rarity5)
        {
            ID = id;
            PickCount = pickCount;
            Rarity1 = rarity1;
            Rarity2 = rarity2;
            Rarity3 = rarity3;
            Rarity4 = rarity4;
            Rarity5 = rarity5;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> 選出カード数 </summary>
        public int PickCount
        {
            // Converts the wrapper to int on every read, and nothing else is cached.
            get { return _PickCount; }
            private set { _PickCount.Value = value; }
        }

        /// <summary> レア度１重み </summary>
        public uint Rarity1
        {
            get { return _Rarity1; }
            private set { _Rarity1.Value = value; }
        }

        /// <summary> レア度２重み </summary>
        public uint Rarity2
        {
            get { return _Rarity2; }
            private set { _Rarity2.Value = value; }
        }

        /// <summary> レア度３重み </summary>
        public uint Rarity3
        {
            get { return _Rarity3; }
            private set { _Rarity3.Value = value; }
        }

        /// <summary> レア度４重み </summary>
        public uint Rarity4
        {
            get { return _Rarity4; }
            private set { _Rarity4.Value = value; }
        }

        /// <summary> レア度５重み </summary>
        public uint Rarity5
        {
            get { return _Rarity5; }
            private set { _Rarity5.Value = value; }
        }
    }
}
