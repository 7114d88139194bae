/*
 * Holds one master-data record: an ID plus episode, image, music, ordering, lock-condition and
 * date fields. Init fills it from a dictionary, parsing each number from its text form. ToDict
 * writes it back out, widening numbers to long and leaving strings and nulls as they are. Clone
 * copies the record by handing ToDict's output to the dictionary constructor.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Scripting;
using System;

 namespace Mana.Dao.MasterData {
    #region Dao/DaoEntry
    public class StoryWorldMasterEntry : DaoEntry, ISchemaConvertible {
		public StoryWorldMasterEntry() {}
        public StoryWorldMasterEntry(IDictionary dict) : base(dict) {}
        public uint EpisodeId { get; protected set; }
        public uint ImageId { get; protected set; }
        public string BgmName { get; protected set; }
        public int DisplayOrder { get; protected set; }
        public UInt32[] LockConditionWorldIds { get; protected set; }
        public string StartDate { get; protected set; }
        public string EndDate { get; protected set; }
        //--------------------
        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) {
            // 将来 Schema バージョン変更時の処理

        }

        //--------------------
        [Preserve]
        public override void Init(IDictionary dict) {
            //------------------------------
            // キー値の登録
            ID = uint.Parse(dict["ID"].ToString());
            //------------------------------
            // 各変数の登録
            EpisodeId = uint.Parse(dict["EpisodeId"].ToString());
            // uint.Parse runs on the value's text, so a stored long 5 and a string "5" both give
            // 5, while "-1" or text past uint range throws.
            ImageId = uint.Parse(dict["ImageId"].ToString());
            // A value that is not a string becomes null here instead of throwing.
            BgmName = dict["BgmName"] as string;
            DisplayOrder = int.Parse(dict["DisplayOrder"].ToString());
            // A missing key or a null value leaves the array null, and a null element inside the
            // list becomes 0; for example, [3, null, "7"] gives {3, 0, 7}.
            LockConditionWorldIds = dict.Contains("LockConditionWorldIds") ? dict["LockConditionWorldIds"] != null ? ((IList)dict["LockConditionWorldIds"]).OfType<object>().Select(___ => ___ == null ?  0u: uint.Parse(___.ToString())).ToArray() : null : null;
            // The dates stay as raw strings; a missing key, a null or a non-string value all give
            // null.
            StartDate = dict.Contains("StartDate") ? dict["StartDate"] != null ? dict["StartDate"] as string : null : null;
            EndDate = dict.Contains("EndDate") ? dict["EndDate"] != null ? dict["EndDate"] as string : null : null;
        }
        
        //--------------------
        [Preserve]
        public override IDictionary ToDict() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // キーの登録
            dict["ID"] = (long)ID;
            // フィールドの登録
            dict["EpisodeId"] = (long)EpisodeId;
            dict["ImageId"] = (long)ImageId;
            dict["BgmName"] = BgmName;
            dict["DisplayOrder"] = (long)DisplayOrder;
            // Each id is widened to long to match the other numeric fields, and a null array is
            // written as null.
            dict["LockConditionWorldIds"] = LockConditionWorldIds == null ? null : LockConditionWorldIds.Select(___ => (long)___).ToArray();
            dict["StartDate"] = StartDate;
            dict["EndDate"] = EndDate;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone() {
            // The copy shares no array with this entry, because ToDict builds a new one.
            return new StoryWorldMasterEntry(ToDict());
        }
    }
    #endregion
}
