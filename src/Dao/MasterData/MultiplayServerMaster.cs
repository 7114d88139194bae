/*
 * Holds the multiplay server master: rows that tie a SakashoGameId to a multiplay server app ID,
 * both kept as guarded strings. Init reads the three columns, all required, from an untyped
 * dictionary; ToDict writes them back under the same keys; and Clone and CloneRaw copy through
 * that dictionary form.
 */
using System.Collections;
using GuardProperty;
using UnityEngine.Scripting;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// マルチプレイサーバマスタ
    /// </summary>
    public class MultiplayServerMaster : MasterDaoBase<MultiplayServerMasterEntry>
    {
        public MultiplayServerMaster(IList list)
            : base(list)
        {
        }

        public MultiplayServerMaster(IDictionary dict)
            : base(dict)
        {
        }

        /// <summary>
        /// バックアップ用にコピーを生成する処理
        /// </summary>
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // The backup master is rebuilt from ToDict output and shares no entry objects with
            // this one.
            return new MultiplayServerMaster(ToDict());
        }
    }

    /// <summary>
    /// マルチプレイサーバマスタDAO
    /// </summary>
    public class MultiplayServerMasterEntry : DaoEntry, ISchemaConvertible
    {
        #region Save data.

        /// <summary>GameConfig.SakashoGameId: CSV列「SakashoGameId」</summary>
        public GuardString SakashoGameId { get; protected set; }

        /// <summary>マルチプレイサーバアプリID: CSV列「MultiplayServerAppId」</summary>
        public GuardString MultiplayServerAppId { get; protected set; }

        #endregion

        /// <summary>
        /// Starting both IDs as empty GuardStrings keeps the fields non-null when no data is given.
        /// </summary>
        public MultiplayServerMasterEntry()
        {
            SakashoGameId = new GuardString();
            MultiplayServerAppId = new GuardString();
        }

        public MultiplayServerMasterEntry(IDictionary dict)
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
            ID = uint.Parse(dict["ID"].ToString());
            // Neither string column has a missing-key fallback. Values are taken with as string,
            // so a value that is not a string is passed on as null.
            SakashoGameId = GuardString.Parse(dict["SakashoGameId"] as string);
            MultiplayServerAppId = GuardString.Parse(dict["MultiplayServerAppId"] as string);
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            // The guarded strings are converted back to plain string so that the dictionary holds
            // ordinary values that Init can read again.
            return new System.Collections.Generic.Dictionary<string, object>
            {
                { "ID", (long)ID },
                { "SakashoGameId", (string)SakashoGameId },
                { "MultiplayServerAppId", (string)MultiplayServerAppId }
            };
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new MultiplayServerMasterEntry(ToDict());
        }
    }
}
