/*
 * Holds one owned item: an item ID, an ItemType enum and a signed count, converted to and from a
 * dictionary. Init requires ID, ItemID and Num and treats ItemType as optional. ToDict writes all
 * four back, with ItemType as an int rather than a long, and Clone feeds that dictionary to the
 * dictionary constructor.
 */
namespace Mana.Dao.PlayerData
{
    using System;
    using Mana.Dao;
    using System.Linq;
    using GuardProperty;
    using System.Collections;
    using System.Collections.Generic;
    using TeldaRel.Transaction;
    using Mana.Dao.PlayerData;
    
    /// <summary>
    ///ユーザーアイテムエントリクラス
    /// </summary>
    public class UserItemDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserItemDataEntry()
        {
            // ItemType is not set here, so it starts at the enum's zero value, the same value Init
            // falls back to when the key is missing.
            ItemID = new GuardUint();
            Num = new GuardInt();
        }
    
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">初期化情報を持つDictionary</param>
        /// <exception cref="System.ArgumentException">Dictionaryの中身が内容が不正な時に発生下に置く｡</exception>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserItemDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   アイテムID制約: 0以上
        /// </summary>
        public GuardUint ItemID{get;set;}
    
        /// <summary>
        ///   アイテム種別
        /// </summary>
        public Mana.Model.UserItem.UserItemType ItemType{get;set;}
    
        /// <summary>
        ///   所持数制約: 0以上
        /// </summary>
        public GuardInt Num{get;set;}
    
        /// <summary>
        ///   データスキーマの変換処理を行います｡
        /// 『dataSchemaVersion』は変換前のスキーマバージョンを渡して下さい。
        /// </summary>
        /// <param name="dataSchemaVersion">変換前のスキーマバージョン</param>
        /// <param name="dict">変換前のデータが入った辞書</param>
        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }
    
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="dict">Dictionary</param>
        /// <exception cref="System.ArgumentException">Dictionaryの中身が内容が不正な時に発生下に置く｡</exception>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        [UnityEngine.Scripting.Preserve]
        public override void Init(IDictionary dict)
        {
            // ID is required and read with uint.Parse, so negative text such as "-1" throws
            // OverflowException.
            ID = uint.Parse(dict["ID"].ToString());
            ItemID = GuardUint.Parse(dict["ItemID"].ToString());
            // A missing ItemType key or a null value gives 0. Otherwise the text goes through
            // int.Parse and the result is cast without a range check, so "3" becomes enum value 3
            // even if no member is named for it, and "abc" throws FormatException.
            ItemType = (Mana.Model.UserItem.UserItemType)( dict.Contains("ItemType") ? dict["ItemType"] != null ? int.Parse( dict["ItemType"].ToString() ) : 0 : 0 );
            Num = GuardInt.Parse(dict["Num"].ToString());
        }
    
        /// <summary>
        ///   辞書型にして取得するメソッドです。
        /// Clone()、汎用データの提供に使用する事ができます。
        /// </summary>
        /// <returns>Dictionary</returns>
        [UnityEngine.Scripting.Preserve]
        public override IDictionary ToDict()
        {
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)ID;
            dict["ItemID"] = (long)ItemID;
            // ItemType is boxed as int, while the other numbers are boxed as long. A consumer
            // unboxing it directly must use int, because unboxing a boxed int as long throws
            // InvalidCastException.
            dict["ItemType"] = (int)ItemType;
            dict["Num"] = (long)Num;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserItemDataEntry( ToDict() );
        }
    }
}
