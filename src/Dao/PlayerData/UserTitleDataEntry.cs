/*
 * Holds one title as an ID plus a TitleId. Init reads both and ToDict writes both under the same
 * keys. Clone builds a copy from ToDict's output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTitleDataEntry : DaoEntry, ISchemaConvertible
    {
        public uint TitleId { get; set; }

        public UserTitleDataEntry()
        {
        }

        public UserTitleDataEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // Both numbers are written as long but parsed back from their text, so 42L becomes
            // "42" and then 42u. A negative value, or one above the uint range, throws.
            ID = uint.Parse(dict["ID"].ToString());
            TitleId = uint.Parse(dict["TitleId"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long)ID;
            d["TitleId"] = (long)TitleId;

            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserTitleDataEntry(ToDict());
        }
    }
}
