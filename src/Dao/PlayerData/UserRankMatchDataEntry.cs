/*
 * Holds one player's rank-match record: rank, star and rate values with their maxima, win and loss
 * counts, a signed state, final and ranking orders, and a list of opponent user IDs. Init requires
 * most keys but treats MaxRate, SRankMaxRankingOrder and OpponentUserIds as optional. ToDict
 * writes every key with numbers widened to long, so Clone's input satisfies every lookup Init
 * makes.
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
    ///ユーザーランクマッチエントリクラス
    /// </summary>
    public class UserRankMatchDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserRankMatchDataEntry()
        {
            // Every guarded field starts at a fresh default; ID is not set here.
            RankMatchId = new GuardUint();
            StartNum = new GuardUint();
            MaxStarNum = new GuardUint();
            Rank = new GuardUint();
            MaxRank = new GuardUint();
            Rate = new GuardUint();
            MaxRate = new GuardUint();
            ContinuousWinNum = new GuardUint();
            WinNum = new GuardUint();
            LoseNum = new GuardUint();
            Point = new GuardUint();
            State = new GuardInt();
            FinalRankOrder = new GuardUint();
            SRankMaxRankingOrder = new GuardUint();
            // Empty rather than null, whereas Init stores null when the key is absent, so readers
            // of this property must handle both states.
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
        public UserRankMatchDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   ランクマッチID制約: 0以上
        /// </summary>
        public GuardUint RankMatchId{get;set;}
    
        /// <summary>
        ///   開始ランク制約: 0以上
        /// </summary>
        public GuardUint StartNum{get;set;}
    
        /// <summary>
        ///   最高ランク制約: 0以上
        /// </summary>
        public GuardUint MaxStarNum{get;set;}
    
        /// <summary>
        ///   ランク制約: 0以上
        /// </summary>
        public GuardUint Rank{get;set;}
    
        /// <summary>
        ///   最高ランク制約: 0以上
        /// </summary>
        public GuardUint MaxRank{get;set;}
    
        /// <summary>
        ///   レート制約: 0以上
        /// </summary>
        public GuardUint Rate{get;set;}
    
        /// <summary>
        ///   最高レート制約: 0以上
        /// </summary>
        public GuardUint MaxRate{get;set;}
    
        /// <summary>
        ///   連勝数制約: 0以上
        /// </summary>
        public GuardUint ContinuousWinNum{get;set;}
    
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
        ///   状態
        /// </summary>
        public GuardInt State{get;set;}
    
        /// <summary>
        ///   最終順位制約: 0以上
        /// </summary>
        public GuardUint FinalRankOrder{get;set;}
    
        /// <summary>
        ///   SランクMaxランキング順位制約: 0以上
        /// </summary>
        public GuardUint SRankMaxRankingOrder{get;set;}
    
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
            // Required keys are read in order, so a missing or unparsable key, such as a null
            // FinalRankOrder, throws after the earlier fields of this entry have already been
            // overwritten.
            ID = uint.Parse(dict["ID"].ToString());
            RankMatchId = GuardUint.Parse(dict["RankMatchId"].ToString());
            StartNum = GuardUint.Parse(dict["StartNum"].ToString());
            MaxStarNum = GuardUint.Parse(dict["MaxStarNum"].ToString());
            Rank = GuardUint.Parse(dict["Rank"].ToString());
            MaxRank = GuardUint.Parse(dict["MaxRank"].ToString());
            Rate = GuardUint.Parse(dict["Rate"].ToString());
            // MaxRate is optional: a missing key or null value gives a fresh GuardUint rather than
            // throwing, unlike Rate on the previous line, which is required.
            MaxRate = dict.Contains("MaxRate") ? dict["MaxRate"] != null ? GuardUint.Parse(dict["MaxRate"].ToString()) : new GuardUint() : new GuardUint();
            ContinuousWinNum = GuardUint.Parse(dict["ContinuousWinNum"].ToString());
            WinNum = GuardUint.Parse(dict["WinNum"].ToString());
            LoseNum = GuardUint.Parse(dict["LoseNum"].ToString());
            Point = GuardUint.Parse(dict["Point"].ToString());
            // State is parsed as a GuardInt, the only signed guard field here, yet ToDict still
            // widens it to long.
            State = GuardInt.Parse(dict["State"].ToString());
            FinalRankOrder = GuardUint.Parse(dict["FinalRankOrder"].ToString());
            // SRankMaxRankingOrder follows the same optional pattern as MaxRate.
            SRankMaxRankingOrder = dict.Contains("SRankMaxRankingOrder") ? dict["SRankMaxRankingOrder"] != null ? GuardUint.Parse(dict["SRankMaxRankingOrder"].ToString()) : new GuardUint() : new GuardUint();
            // When present, OpponentUserIds must be an IList. OfType<object>() skips null
            // elements, so [12, null, 30] yields a two-element array, and each element is parsed
            // from its text, so a boxed long and the string "12" go through the same parse. A
            // missing key or null value leaves the property null.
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
            // A new dictionary is built on each call, and numbers are boxed as long, so a direct
            // consumer must unbox as long first, as in (uint)(long)dict["Rank"].
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)ID;
            dict["RankMatchId"] = (long)RankMatchId;
            dict["StartNum"] = (long)StartNum;
            dict["MaxStarNum"] = (long)MaxStarNum;
            dict["Rank"] = (long)Rank;
            dict["MaxRank"] = (long)MaxRank;
            dict["Rate"] = (long)Rate;
            // MaxRate is always written, so after a clone the key is present even if the source
            // dictionary lacked it.
            dict["MaxRate"] = (long)MaxRate;
            dict["ContinuousWinNum"] = (long)ContinuousWinNum;
            dict["WinNum"] = (long)WinNum;
            dict["LoseNum"] = (long)LoseNum;
            dict["Point"] = (long)Point;
            dict["State"] = (long)State;
            dict["FinalRankOrder"] = (long)FinalRankOrder;
            dict["SRankMaxRankingOrder"] = (long)SRankMaxRankingOrder;
            // The opponent list is copied into a new long[], so {12, 30} becomes long[] {12, 30};
            // a null list stays null, which Init maps back to null.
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
            return new UserRankMatchDataEntry( ToDict() );
        }
    }
}
