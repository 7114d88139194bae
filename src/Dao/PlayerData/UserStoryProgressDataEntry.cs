/*
 * Stores one story progress record: a target ID, a StoryTargetType and a StoryProgress. Init and
 * ToDict use the same four keys, writing IDs as long and enums as their int values. Clone builds a
 * copy from ToDict's output.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using Mana.Model.Story;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserStoryProgressDataEntry : DaoEntry, ISchemaConvertible
    {
        public uint TargetId { get; set; }
        public StoryTargetType TargetType { get; set; }
        public StoryProgress Progress { get; set; }

        public UserStoryProgressDataEntry()
        {
        }

        public UserStoryProgressDataEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // IDs are parsed from their text, so the long 42 that ToDict writes becomes "42" and
            // then 42u.
            this.ID = uint.Parse(dict["ID"].ToString());
            this.TargetId = uint.Parse(dict["TargetId"].ToString());
            // Enums travel as int text, so a stored 2 becomes "2" and then (StoryTargetType)2. The
            // cast also accepts an int that is not one of the enum's named values.
            this.TargetType = (StoryTargetType) int.Parse(dict["TargetType"].ToString());
            this.Progress = (StoryProgress) int.Parse(dict["Progress"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();
            d["ID"] = (long)this.ID;
            d["TargetId"] = (long)this.TargetId;
            d["TargetType"] = (int)this.TargetType;
            d["Progress"] = (int)this.Progress;

            return d;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new UserStoryProgressDataEntry(ToDict());
        }
    }
}
