/*
 * Keeps the skill keyword master: SkillKeywordMaster holds SkillKeywordMasterEntry rows, each made
 * of an ID plus a Key string. Init reads each row from an IDictionary and ToDict writes it back,
 * and Clone and CloneRaw copy by passing ToDict output back through the dictionary constructors.
 */
using System.Collections;
using System.Collections.Generic;
using Mana.Dao;
using Mana.Dao.MasterData;
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class SkillKeywordMaster : global::TeldaRel.Transaction.MasterDaoBase<SkillKeywordMasterEntry>
    {
        public SkillKeywordMaster(global::System.Collections.IList    list) : base(list) { }
        public SkillKeywordMaster(global::System.Collections.IDictionary dict) : base(dict) { }
        [global::UnityEngine.Scripting.Preserve]
        public override global::TeldaRel.Transaction.Dao CloneRaw()
        {
            return new SkillKeywordMaster(this.ToDict());
        }

    }

    public  class SkillKeywordMasterEntry : global::TeldaRel.Transaction.DaoEntry , global::TeldaRel.Transaction.ISchemaConvertible
    {
        public SkillKeywordMasterEntry () : base ( ) { }
        public SkillKeywordMasterEntry (global::System.Collections.IDictionary dict) : base(dict) { }
        public string						Key { get; protected set; }


        public void SchemaConvertion(string dataSchemaVersion , global::System.Collections.IDictionary dict)
        {
        }

        [global::UnityEngine.Scripting.Preserve]
        public override void Init(global::System.Collections.IDictionary dict)
        {
            // The ID is parsed from its text form, so both the long written by ToDict and a string
            // work; a missing or null ID makes ToString fail.
            this.ID = uint.Parse(dict["ID"].ToString());
            // Key becomes null when the stored value is null or is not a string.
            this.Key					= dict["Key"] as string;
        }

        [global::UnityEngine.Scripting.Preserve]
        public override global::System.Collections.IDictionary ToDict()
        {
            var dict = new global::System.Collections.Generic.Dictionary<string, object>();
            dict["ID"] = (long) this.ID;
            dict["Key"] = this.Key;
            return dict;
        }

        [global::UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new SkillKeywordMasterEntry(this.ToDict());
        }
    }
}
