/*
 * Records a guardian the player can use, with its ID held in a GuardUint, and whether its unlock
 * animation has been watched. Init and ToDict share the same three keys. Clone builds a copy from
 * ToDict's output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using GuardProperty;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserUsableGuardianDataEntry : DaoEntry, ISchemaConvertible
    {
        public GuardUint GuardianId { get; set; }

        public bool IsWatchedUnlockedAnimation { get; set; }

        public UserUsableGuardianDataEntry()
        {
            // Gives a default-built entry a non-null GuardUint for ToDict's long conversion.
            GuardianId = new GuardUint();
        }

        public UserUsableGuardianDataEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            ID = uint.Parse(dict["ID"].ToString());
            GuardianId = GuardUint.Parse(dict["GuardianId"].ToString());
            // The flag must be present. bool.Parse reads the "True" or "False" text of the bool
            // that ToDict stores, ignoring case, and throws on any other text.
            IsWatchedUnlockedAnimation = bool.Parse(dict["IsWatchedUnlockedAnimation"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long) ID;
            d["GuardianId"] = (long) GuardianId;
            d["IsWatchedUnlockedAnimation"] = IsWatchedUnlockedAnimation;

            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserUsableGuardianDataEntry(ToDict());
        }
    }
}
