/*
 * One player record holding an ID and a single SNS migration flag. Init reads it from a
 * dictionary, ToDict writes the same two keys, and Clone builds a copy from that output through
 * the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserSNSMigrationDataEntry : DaoEntry, ISchemaConvertible
    {
        public bool SNSMigrated { get; set; }

        public UserSNSMigrationDataEntry()
        {
        }

        public UserSNSMigrationDataEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }
        
        [Preserve]
        public override void Init(IDictionary dict)
        {
            this.ID = uint.Parse(dict["ID"].ToString());
            // A missing or null "SNSMigrated" yields false. A present value is parsed from its
            // text, so the bool true that ToDict stores comes back through "True".
            this.SNSMigrated = dict.Contains("SNSMigrated") && dict["SNSMigrated"] != null ? bool.Parse(dict["SNSMigrated"].ToString()) : false;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)this.ID;
            dict["SNSMigrated"] = SNSMigrated;

            return dict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserSNSMigrationDataEntry(ToDict());
        }
    }
}
