/*
 * Holds the product item set master. Each entry describes one item in a product set: a label text
 * ID, display order, quantity, image ID and two purchase flags. Init parses the columns from an
 * untyped dictionary. Every column except IsFirstTimeOnly is required. ToDict writes numbers as
 * long and flags as bool under the same keys, and Clone and CloneRaw copy through that dictionary
 * form.
 */
using System.Collections;
using UnityEngine.Scripting;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// 商品 セット情報マスタ
    /// </summary>
    public class ProductItemSetMaster : MasterDaoBase<ProductItemSetMasterEntry>
    {
        public ProductItemSetMaster(IList list)
            : base(list)
        {
        }

        public ProductItemSetMaster(IDictionary dict)
            : base(dict)
        {
        }

        /// <summary>
        /// バックアップ用にコピーを生成する処理
        /// </summary>
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // The copy is built only from ToDict output, so it carries exactly the columns that
            // ToDict writes.
            return new ProductItemSetMaster(ToDict());
        }
    }

    /// <summary>
    /// 商品 セット情報マスタDAO
    /// </summary>
    public class ProductItemSetMasterEntry : DaoEntry, ISchemaConvertible
    {
        /// <summary>ラベルテキストID: CSVコラム「LabelId」</summary>
        public uint LabelId { get; protected set; }

        /// <summary>表示順序: CSVコラム － 「DispOrder」</summary>
        public int DispOrder { get; protected set; }

        /// <summary>数量: CSVコラム「AmountInSet」</summary>
        public int AmountInSet { get; protected set; }

        /// <summary>Med画像ID: CSVコラム「ImageId」</summary>
        public uint ImageId { get; protected set; }

        /// <summary>購入可能フラグ: CSVコラム「IsPurchasable」</summary>
        public bool IsPurchasable { get; protected set; }
        
        /// <summary>初回購入のみフラグ: CSVコラム「IsFirstTimeOnly」</summary>
        public bool IsFirstTimeOnly { get; protected set; }

        /// <summary>
        /// With no data, the numbers stay 0 and both flags stay false.
        /// </summary>
        public ProductItemSetMasterEntry()
        {
        }

        public ProductItemSetMasterEntry(IDictionary dict)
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
            this.ID = uint.Parse(dict["ID"].ToString());
            this.LabelId = uint.Parse(dict["LabelId"].ToString());
            // DispOrder and AmountInSet accept negative values because they are int. The ID
            // columns are uint and throw on "-1".
            this.DispOrder = int.Parse(dict["DispOrder"].ToString());
            this.AmountInSet = int.Parse(dict["AmountInSet"].ToString());
            this.ImageId = uint.Parse(dict["ImageId"].ToString());
            // bool.Parse ignores case, so "true" and "True" both parse, but "1" or "yes" throws. A
            // bool written by ToDict becomes "True" or "False" through ToString and parses back.
            this.IsPurchasable = bool.Parse(dict["IsPurchasable"].ToString());
            // IsFirstTimeOnly is the only optional column: a missing key or a null value gives
            // false.
            this.IsFirstTimeOnly = dict.Contains("IsFirstTimeOnly") ? (dict["IsFirstTimeOnly"] != null ? bool.Parse(dict["IsFirstTimeOnly"].ToString()) : false) : false;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            // The flags are stored as bool, not as numbers, which matches the bool.Parse reads in
            // Init.
            return new System.Collections.Generic.Dictionary<string, object>
            {
                { "ID",                 (long)this.ID },
                { "LabelId",            (long)this.LabelId },
                { "DispOrder",          (long)this.DispOrder },
                { "AmountInSet",        (long)this.AmountInSet },
                { "ImageId",            (long)this.ImageId },
                { "IsPurchasable",      this.IsPurchasable },
                { "IsFirstTimeOnly",    this.IsFirstTimeOnly }
            };
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new ProductItemSetMasterEntry(ToDict());
        }
    }
}
