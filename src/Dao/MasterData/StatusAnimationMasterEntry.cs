/*
 * Holds one status animation row: an ID and three strings named Start, Loop and End. Init fills it
 * from a dictionary, ToDict writes the same four keys back, and Clone copies an entry by feeding
 * that output to the dictionary constructor.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class StatusAnimationMasterEntry : DaoEntry, ISchemaConvertible
    {
        public StatusAnimationMasterEntry()
        {
        }

        public StatusAnimationMasterEntry(IDictionary dict) : base(dict)
        {
        }

        public string Start { get; protected set; }
        public string Loop { get; protected set; }
        public string End { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // ID is required: a missing or null value throws on ToString, and the text must parse
            // as a uint.
            base.ID = uint.Parse(dict["ID"].ToString());
            // as string gives null for a missing key or a non-string value instead of throwing.
            this.Start = dict["Start"] as string;
            this.Loop = dict["Loop"] as string;
            this.End = dict["End"] as string;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var joined = new Dictionary<string, object>();
            joined["ID"] = (long)this.ID;
            joined["Start"] = this.Start;
            joined["Loop"] = this.Loop;
            joined["End"] = this.End;
            return joined;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new StatusAnimationMasterEntry(this.ToDict());
        }
    }
}
