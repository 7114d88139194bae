/*
 * Holds one title master row, loaded from a string-keyed dictionary and written back to one, with
 * Clone building a new entry from ToDict.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class TitleMasterEntry : DaoEntry, ISchemaConvertible
    {
        public TitleMasterEntry() : base()
        {
        }

        public TitleMasterEntry(IDictionary dict) : base(dict)
        {
        }

        /// <summary>
        /// 初期解放フラグ
        /// </summary>
        public bool IsInitialUnlocked { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // ID and IsInitialUnlocked must both be present: a missing or null value fails, and
            // bool.Parse accepts only true or false, ignoring case.
            ID = uint.Parse(dict["ID"].ToString());
            IsInitialUnlocked = bool.Parse(dict["IsInitialUnlocked"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // The uint ID is stored widened to long, and Init reads it back by parsing its text.
            dict["ID"] = (long)ID;
            dict["IsInitialUnlocked"] = IsInitialUnlocked;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new TitleMasterEntry(ToDict());
        }
    }
}
