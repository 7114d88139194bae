/*
 * Records a gacha hall ID and the close time of its time-limited sale, both held in GuardProperty
 * wrapper types. Init parses each value from the dictionary. ToDict converts them back to long and
 * string through the wrappers' explicit casts, and Clone builds a copy from that output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using GuardProperty;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserTimeLimitedSaleGachaDataEntry : DaoEntry, ISchemaConvertible
    {
        public GuardUint GachaHallId { get; set; }
        public GuardString TimeLimitedSaleCloseTime { get; set; }

        public UserTimeLimitedSaleGachaDataEntry()
        {
            // Starts both wrappers as new empty instances, so a default-built entry has non-null
            // values for ToDict's casts.
            GachaHallId = new GuardUint();
            TimeLimitedSaleCloseTime = new GuardString();
        }

        public UserTimeLimitedSaleGachaDataEntry(IDictionary dict)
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
            GachaHallId = GuardUint.Parse(dict["GachaHallId"].ToString());
            // If the stored value is not a string, `as string` passes null to GuardString.Parse.
            TimeLimitedSaleCloseTime = GuardString.Parse(dict["TimeLimitedSaleCloseTime"] as string);
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long) ID;
            d["GachaHallId"] = (long) GachaHallId;
            d["TimeLimitedSaleCloseTime"] = (string) TimeLimitedSaleCloseTime;

            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserTimeLimitedSaleGachaDataEntry(ToDict());
        }
    }
}
