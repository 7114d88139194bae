/*
 * Holds one tip record: an ID and an availability flag. Init parses both from a dictionary, and
 * ToDict writes the ID as a long and the flag as a bool. Clone rebuilds the entry from ToDict's
 * output.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

 namespace Mana.Dao.MasterData {
    #region Dao/DaoEntry
    public class TipsMasterEntry : DaoEntry, ISchemaConvertible {
		public TipsMasterEntry() {}
        public TipsMasterEntry(IDictionary dict) : base(dict) {}
        /// <summary>
        /// Init sets this with bool.Parse on the value's text, so a boolean true or "True" works,
        /// but "1" throws.
        /// </summary>
        public bool IsAvailable { get; protected set; }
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
            IsAvailable = bool.Parse(dict["IsAvailable"].ToString());
        }
        
        //--------------------
        [Preserve]
        public override IDictionary ToDict() {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // キーの登録
            dict["ID"] = (long)ID;
            // フィールドの登録
            dict["IsAvailable"] = IsAvailable;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone() {
            // The copy is built from a fresh dictionary made by ToDict.
            return new TipsMasterEntry(ToDict());
        }
    }
    #endregion
}
