/*
 * Holds the initial title master as entries that pair a row ID with a title ID.
 * InitTitleMasterEntry.Init reads both columns from an untyped dictionary, and ToDict writes them
 * back, widened to long, under the same keys. Clone and CloneRaw copy by passing ToDict output to
 * the dictionary constructors, so the keys written and the keys read must stay the same.
 */
using System.Collections;
using UnityEngine.Scripting;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// 初期タイトル管理マスタ
    /// </summary>
    public class InitTitleMaster : MasterDaoBase<InitTitleMasterEntry>
    {
        public InitTitleMaster(IList list)
            : base(list)
        {
        }

        public InitTitleMaster(IDictionary dict)
            : base(dict)
        {
        }

        /// <summary>
        /// バックアップ用にコピーを生成する処理
        /// </summary>
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // The copy is rebuilt from this master's own dictionary form, so it shares no entry
            // objects with the original.
            return new InitTitleMaster(ToDict());
        }
    }
    /// <summary>
    /// 初期タイトル管理マスタDAO
    /// </summary>
    public class InitTitleMasterEntry : DaoEntry, ISchemaConvertible
    {
        /// <summary>称号ID: CSV列「TitleId」</summary>
        public uint TitleId { get; protected set; }

        public InitTitleMasterEntry()
        {
        }

        public InitTitleMasterEntry(IDictionary dict)
            : base(dict)
        {
        }

        /// <summary>
        /// スキーマ変換
        /// </summary>
        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {

        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // Both columns are required. A null value throws on ToString, and text that is not a
            // non-negative number fitting in uint, such as "-1", makes uint.Parse throw.
            this.ID = uint.Parse(dict["ID"].ToString());
            this.TitleId = uint.Parse(dict["TitleId"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            return new System.Collections.Generic.Dictionary<string, object>
            {
                { "ID",         (long)this.ID },
                { "TitleId",    (long)this.TitleId }
            };
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new InitTitleMasterEntry(ToDict());
        }
    }
}
