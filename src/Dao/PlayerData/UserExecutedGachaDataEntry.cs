/*
 * Records a gacha hall ID and a last-execution time kept as text, and maps them to and from a
 * dictionary keyed "ID", "GachaHallId" and "LastExecutedDateTime". Init requires all three keys.
 * ToDict writes them back with the numbers widened to long and the time as a string, and Clone
 * rebuilds an entry from that output.
 */
namespace Mana.Dao.PlayerData
{
    using System;
    using Mana.Dao;
    using GuardProperty;
    using System.Collections;
    using System.Collections.Generic;
    using TeldaRel.Transaction;
    using Mana.Dao.PlayerData;
    
    /// <summary>
    ///ユーザーガチャ実行エントリクラス
    /// </summary>
    public class UserExecutedGachaDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserExecutedGachaDataEntry()
        {
            // ID is not assigned here; only the two declared properties get fresh guard defaults.
            GachaHallId = new GuardUint();
            LastExecutedDateTime = new GuardString();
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
        public UserExecutedGachaDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   ガチャ館ID制約: 0以上
        /// </summary>
        public GuardUint GachaHallId{get;set;}
  
        /// <summary>
        ///   最終実行日時
        /// </summary>
        public GuardString LastExecutedDateTime{get;set;}
      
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
            // ID goes through uint.Parse, so text such as "-1" or a value above 4294967295 throws
            // OverflowException, and a null value throws at ToString before parsing starts.
            ID = uint.Parse(dict["ID"].ToString());
            GachaHallId = GuardUint.Parse(dict["GachaHallId"].ToString());
            // The as string cast turns any non-string value, such as a boxed number, into null
            // before GuardString.Parse receives it.
            LastExecutedDateTime = GuardString.Parse(dict["LastExecutedDateTime"] as string);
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
            dict["GachaHallId"] = (long)GachaHallId;
            // The time stays a string in both directions, and no date conversion happens in this
            // entry's code, so its format is whatever the source dictionary held.
            dict["LastExecutedDateTime"] = (string)LastExecutedDateTime;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserExecutedGachaDataEntry( ToDict() );
        }
    }
}
