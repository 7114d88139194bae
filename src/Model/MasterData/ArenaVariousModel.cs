/*
 * Master data row with an ID, a type tag and five string values, stored exactly as given with no
 * parsing. The strings are held in readonly guard wrappers, written through Value and read back by
 * implicit conversion to string, and only the constructor sets them.
 */
using Mana.Model.Arena;

namespace Mana.Model.MasterData
{
    public class ArenaVariousModel
    {
        /// <summary>
        /// Each wrapper is created with the object and never replaced, so after the parameterless
        /// constructor the getters still read through a wrapper rather than a null field. What they
        /// return then depends on the wrapper's starting value.
        /// </summary>
        private readonly GuardProperty.GuardString _Value1 = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardString _Value2 = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardString _Value3 = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardString _Value4 = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardString _Value5 = new GuardProperty.GuardString();

        public ArenaVariousModel()
        { }

        /// <summary>
        /// Arguments map one to one onto the properties. Any conversion of the string values to
        /// numbers or other types is left to whoever reads them.
        /// </summary>
        public ArenaVariousModel(uint id, ArenaVariousType type, string value1, string value2, string value3, string value4, string value5)
        {
            ID = id;
            Type = type;
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
            Value4 = value4;
            Value5 = value5;
        }

        /// <summary> ID </summary>
        public uint ID { get; private set; }

        /// <summary> 各種参照用タイプ </summary>
        public ArenaVariousType Type { get; private set; }

        /// <summary> 値1 </summary>
        public string Value1
        {
            get { return _Value1; }
            private set { _Value1.Value = value; }
        }

        /// <summary> 値2 </summary>
        public string Value2
        {
            get { return _Value2; }
            private set { _Value2.Value = value; }
        }

        /// <summary> 値3 </summary>
        public string Value3
        {
            get { return _Value3; }
            private set { _Value3.Value = value; }
        }

        /// <summary> 値4 </summary>
        public string Value4
        {
            get { return _Value4; }
            private set { _Value4.Value = value; }
        }

        /// <summary> 値5 </summary>
        public string Value5
        {
            get { return _Value5; }
            private set { _Value5.Value = value; }
        }
    }
}
