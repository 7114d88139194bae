/*
 * Tracks one tutorial step as a string key and an integer value. Init reads them and ToDict writes
 * them under matching keys. Clone builds a copy from ToDict's output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTutorialProgressDataEntry : DaoEntry, ISchemaConvertible
    {
        public string ProgressKey { get; set; }
        public int ProgressValue { get; set; }

        public UserTutorialProgressDataEntry()
        {
        }

        public UserTutorialProgressDataEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            ID = uint.Parse(dict["ID"].ToString());
            // A non-string value becomes null through `as` rather than throwing.
            ProgressKey = dict["ProgressKey"] as string;
            ProgressValue = int.Parse(dict["ProgressValue"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long)ID;
            d["ProgressKey"] = (string)ProgressKey;
            // The value is widened to long for storage and read back in Init through int.Parse, so
            // it must stay in int range. For example, -1L gives "-1" and then -1.
            d["ProgressValue"] = (long)ProgressValue;

            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserTutorialProgressDataEntry(ToDict());
        }
    }
}
