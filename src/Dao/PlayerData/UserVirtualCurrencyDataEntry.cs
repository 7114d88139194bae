/*
 * Holds one virtual currency balance: a currency ID and a signed int amount. Init reads them and
 * ToDict writes them under the same keys. Clone builds a copy from ToDict's output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserVirtualCurrencyDataEntry : DaoEntry, ISchemaConvertible
    {
        public uint CurrencyID { get; set; }

        public int Balance { get; set; }

        public UserVirtualCurrencyDataEntry()
        {
        }

        public UserVirtualCurrencyDataEntry(IDictionary dict)
            : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            ID = uint.Parse(dict["ID"].ToString());
            CurrencyID = uint.Parse(dict["CurrencyID"].ToString());
            // The balance is stored as long but parsed back as int, so it must fit the int range.
            // A negative balance such as -30 round-trips as "-30".
            Balance = int.Parse(dict["Balance"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long)ID;
            d["CurrencyID"] = (long)CurrencyID;
            d["Balance"] = (long)Balance;
            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserVirtualCurrencyDataEntry(ToDict());
        }
    }
}
