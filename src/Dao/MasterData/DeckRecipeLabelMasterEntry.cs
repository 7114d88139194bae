/*
 * One deck recipe label row that holds only an ID. Init reads it from a dictionary, ToDict writes
 * it back, and Clone uses that output to build a copy.
 */
namespace Mana.Dao.MasterData
{
    using TeldaRel.Transaction;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine.Scripting;

    public class DeckRecipeLabelMasterEntry : DaoEntry, ISchemaConvertible
    {
        public DeckRecipeLabelMasterEntry() { }

        public DeckRecipeLabelMasterEntry(IDictionary dict) : base(dict) { }


        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // A null, non-numeric or out-of-range ID value makes this line throw.
            ID = uint.Parse(dict["ID"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var dict = new Dictionary<string, object>();
            // Init parses this long back through ToString, so the ToDict output round-trips.
            dict["ID"] = (long)ID;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new DeckRecipeLabelMasterEntry(ToDict());
        }
    }
}
