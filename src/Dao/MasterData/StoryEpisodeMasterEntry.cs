/*
 * Holds one story episode row: an image ID, display order, event flag, gating episode IDs, and
 * start and end date strings. Init parses a dictionary, requiring ID, DisplayOrder and IsEvent and
 * letting the rest default to 0 or null. ToDict writes all fields back, and Clone copies an entry
 * through that output.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class StoryEpisodeMasterEntry : DaoEntry, ISchemaConvertible
    {
        public StoryEpisodeMasterEntry()
        {
        }

        public StoryEpisodeMasterEntry(IDictionary dict) : base(dict)
        {
        }

        public uint ImageId { get; protected set; }
        public int DisplayOrder { get; protected set; }
        public bool IsEvent { get; protected set; }
        public uint[] LockConditionEpisodeIds { get; protected set; }
        public string StartDate { get; protected set; }
        public string EndDate { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            base.ID = uint.Parse(dict["ID"].ToString());
            // A missing key and a null value both give 0, so an entry with no image looks the same
            // as image 0.
            this.ImageId = dict.Contains("ImageId") ? dict["ImageId"] != null ? uint.Parse(dict["ImageId"].ToString()) : (uint)0 : (uint)0;
            this.DisplayOrder = int.Parse(dict["DisplayOrder"].ToString());
            // bool.Parse accepts only True or False text in any case, so a stored value such as 1
            // throws.
            this.IsEvent = bool.Parse(dict["IsEvent"].ToString());
            // Each element is parsed through its text, and null elements become 0, so [3, null, 5]
            // gives {3, 0, 5}. A missing key or a null list leaves the array null, not empty.
            this.LockConditionEpisodeIds = dict.Contains("LockConditionEpisodeIds") ? dict["LockConditionEpisodeIds"] != null ? ((IList)dict["LockConditionEpisodeIds"]).OfType<object>().Select<object, uint>(_ => _ != null ? uint.Parse(_.ToString()) : (uint)0).ToArray() : null : null;
            this.StartDate = dict.Contains("StartDate") ? dict["StartDate"] != null ? dict["StartDate"] as string : null : null;
            this.EndDate = dict.Contains("EndDate") ? dict["EndDate"] != null ? dict["EndDate"] as string : null : null;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var joined = new Dictionary<string, object>();
            joined["ID"] = (long)this.ID;
            joined["ImageId"] = (long)this.ImageId;
            joined["DisplayOrder"] = (long)this.DisplayOrder;
            joined["IsEvent"] = this.IsEvent;
            joined["LockConditionEpisodeIds"] = this.LockConditionEpisodeIds != null ? this.LockConditionEpisodeIds.Select(_ => (long)_).ToArray() : null;
            joined["StartDate"] = this.StartDate;
            joined["EndDate"] = this.EndDate;
            return joined;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new StoryEpisodeMasterEntry(this.ToDict());
        }
    }
}
