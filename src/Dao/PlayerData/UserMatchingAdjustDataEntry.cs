/*
 * Tracks two counters, how often an event match and a rank match used a CPU opponent, plus a reset
 * time kept as text, and converts them to and from a dictionary. Init requires all four keys.
 * ToDict writes them back with both counters widened to long, and Clone builds a copy from that
 * output.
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
    ///ユーザーマッチング調整データエントリクラス
    /// </summary>
    public class UserMatchingAdjustDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserMatchingAdjustDataEntry()
        {
            // Fresh guard defaults for the two counters and the reset time; ID is not assigned
            // here.
            NumCPUMatchedEvent = new GuardUint();
            NumCPUMatchedRank = new GuardUint();
            ResetDateTime = new GuardString();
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
        public UserMatchingAdjustDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   イベント対戦相手をCPUにした回数制約: 0以上
        /// </summary>
        public GuardUint NumCPUMatchedEvent{get;set;}
    
        /// <summary>
        ///   ランクマッチの対戦相手をCPUにした回数制約: 0以上
        /// </summary>
        public GuardUint NumCPUMatchedRank{get;set;}
    
        /// <summary>
        ///   リセット日時
        /// </summary>
        public GuardString ResetDateTime{get;set;}
      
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
            // Fields are assigned in order, so if a later key is missing or unparsable, the
            // earlier fields of this entry are already overwritten and the entry is left partly
            // updated.
            ID = uint.Parse(dict["ID"].ToString());
            // Both counters are required, and there is no Contains check with a fallback default,
            // so a dictionary lacking either key fails here.
            NumCPUMatchedEvent = GuardUint.Parse(dict["NumCPUMatchedEvent"].ToString());
            NumCPUMatchedRank = GuardUint.Parse(dict["NumCPUMatchedRank"].ToString());
            // A non-string ResetDateTime value, such as a boxed number, becomes null through the
            // as cast before parsing.
            ResetDateTime = GuardString.Parse(dict["ResetDateTime"] as string);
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
            dict["NumCPUMatchedEvent"] = (long)NumCPUMatchedEvent;
            dict["NumCPUMatchedRank"] = (long)NumCPUMatchedRank;
            // The reset time is stored back as a string, so the as string cast in Init reads it
            // again when a clone is built.
            dict["ResetDateTime"] = (string)ResetDateTime;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserMatchingAdjustDataEntry( ToDict() );
        }
    }
}
