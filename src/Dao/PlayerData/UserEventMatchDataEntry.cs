/*
 * Holds one player's event-match record as guarded numbers plus a list of opponent user IDs, and
 * converts it to and from a string-keyed dictionary. Init reads each field by key, and ToDict
 * writes the same keys back with every number widened to long. A dictionary from ToDict therefore
 * meets every lookup Init makes, and Clone relies on that pairing by passing ToDict output to the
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
    ///ユーザーイベントのマッチデータエントリクラス
    /// </summary>
    public class UserEventMatchDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserEventMatchDataEntry()
        {
            // Every guarded field gets a fresh default here, and ID is assigned from one as well.
            ID = (uint)new GuardUint();
            EventId = new GuardUint();
            EventLeagueId = new GuardUint();
            WinNum = new GuardUint();
            LoseNum = new GuardUint();
            Point = new GuardUint();
            Rate = new GuardUint();
            ContinuousWinNum = new GuardUint();
            State = new GuardInt();
            FinalRankOrder = new GuardUint();
            RankId = new GuardUint();
            // Empty rather than null, so a freshly built entry can be enumerated without a null
            // check; Init, by contrast, stores null when the key is absent, so readers of this
            // property must handle both states.
            OpponentUserIds = new GuardUint[0]{
            };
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
        public UserEventMatchDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   イベントID制約: 0以上
        /// </summary>
        public GuardUint EventId{get;set;}
    
        /// <summary>
        ///   イベントリーグID制約: 0以上
        /// </summary>
        public GuardUint EventLeagueId{get;set;}
    
        /// <summary>
        ///   勝数制約: 0以上
        /// </summary>
        public GuardUint WinNum{get;set;}
    
        /// <summary>
        ///   敗数制約: 0以上
        /// </summary>
        public GuardUint LoseNum{get;set;}
    
        /// <summary>
        ///   ポイント制約: 0以上
        /// </summary>
        public GuardUint Point{get;set;}
    
        /// <summary>
        ///   レート制約: 0以上
        /// </summary>
        public GuardUint Rate{get;set;}
    
        /// <summary>
        ///   連勝記録制約: 0以上
        /// </summary>
        public GuardUint ContinuousWinNum{get;set;}
    
        /// <summary>
        ///   状態
        /// </summary>
        public GuardInt State{get;set;}
    
        /// <summary>
        ///   最終順位制約: 0以上
        /// </summary>
        public GuardUint FinalRankOrder{get;set;}
    
        /// <summary>
        ///   ランクID制約: 0以上
        /// </summary>
        public GuardUint RankId{get;set;}
    
        /// <summary>
        ///   対戦相手ユーザーIDリスト
        /// </summary>
        public GuardUint[] OpponentUserIds{get;set;}
    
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
            // Every key from ID through RankId is required. A null value makes ToString throw a
            // NullReferenceException before any parsing, and Dictionary and Hashtable also return
            // null through the IDictionary indexer for a missing key. Fields are assigned in
            // order, so a failure at RankId leaves the earlier fields already overwritten.
            ID = (uint)GuardUint.Parse(dict["ID"].ToString());
            EventId = GuardUint.Parse(dict["EventId"].ToString());
            EventLeagueId = GuardUint.Parse(dict["EventLeagueId"].ToString());
            WinNum = GuardUint.Parse(dict["WinNum"].ToString());
            LoseNum = GuardUint.Parse(dict["LoseNum"].ToString());
            Point = GuardUint.Parse(dict["Point"].ToString());
            Rate = GuardUint.Parse(dict["Rate"].ToString());
            ContinuousWinNum = GuardUint.Parse(dict["ContinuousWinNum"].ToString());
            // State is parsed as a GuardInt, the only signed field in this entry, yet ToDict
            // widens it to long like the unsigned ones.
            State = GuardInt.Parse(dict["State"].ToString());
            FinalRankOrder = GuardUint.Parse(dict["FinalRankOrder"].ToString());
            RankId = GuardUint.Parse(dict["RankId"].ToString());
            // OpponentUserIds is optional, and a missing key or null value gives a null array.
            // When present, the value must be an IList. OfType<object>() drops null elements and
            // each remaining element is parsed from its text, so [5, null, 7] becomes a
            // two-element array holding 5 and 7.
            OpponentUserIds = dict.Contains("OpponentUserIds") ? dict["OpponentUserIds"] != null ? (GuardUint[])((IList)dict["OpponentUserIds"]).OfType<object>().Select(element => element != null ? GuardUint.Parse(element.ToString()) : new GuardUint()).ToArray() : null : null;
        }
    
        /// <summary>
        ///   辞書型にして取得するメソッドです。
        /// Clone()、汎用データの提供に使用する事ができます。
        /// </summary>
        /// <returns>Dictionary</returns>
        [UnityEngine.Scripting.Preserve]
        public override IDictionary ToDict()
        {
            // A new dictionary is built on each call, and numbers are boxed as long, so a consumer
            // must unbox them as long, not uint or int; Init avoids this by reading through
            // ToString.
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)ID;
            dict["EventId"] = (long)EventId;
            dict["EventLeagueId"] = (long)EventLeagueId;
            dict["WinNum"] = (long)WinNum;
            dict["LoseNum"] = (long)LoseNum;
            dict["Point"] = (long)Point;
            dict["Rate"] = (long)Rate;
            dict["ContinuousWinNum"] = (long)ContinuousWinNum;
            dict["State"] = (long)State;
            dict["FinalRankOrder"] = (long)FinalRankOrder;
            dict["RankId"] = (long)RankId;
            // A null list is written as null, which Init maps back to null, so null survives a
            // round trip; otherwise a new long[] is stored, so IDs 5 and 7 become long[] {5, 7}.
            dict["OpponentUserIds"] = OpponentUserIds != null ? OpponentUserIds.Select(element => (long)element).ToArray() : null;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserEventMatchDataEntry( ToDict() );
        }
    }
}
