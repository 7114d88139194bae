/*
 * Holds a player's profile: a name, title and user IDs, three signed counts, three review flags, a
 * tutorial flag, two induction IDs and three times kept as text. Init reads some keys directly as
 * required, while ArenaChipNum, StoryInductionId, RankMatchResultInductionId, LastBattleDateTime
 * and TutorialCleared fall back to defaults when missing or null. ToDict writes all sixteen keys
 * on every call, so Clone's input passes every required lookup in Init.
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
    ///ユーザープロファイルエントリクラス
    /// </summary>
    public class UserProfileDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserProfileDataEntry()
        {
            // The three review flags and TutorialCleared are plain bools, not guarded types, and
            // are not assigned here, so they start false.
            UserName = new GuardString();
            TitleID = new GuardUint();
            SakashoUserId = new GuardUint();
            CoinNum = new GuardInt();
            DustNum = new GuardInt();
            ArenaChipNum = new GuardInt();
            StoryInductionId = new GuardUint();
            RankMatchResultInductionId = new GuardUint();
            RegisteredDateTime = new GuardString();
            LastFreeGachaExecutedDateTime = new GuardString();
            LastBattleDateTime = new GuardString();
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
        public UserProfileDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   ユーザー名
        /// </summary>
        public GuardString UserName{get;set;}
    
        /// <summary>
        ///   称号ID制約: 0以上
        /// </summary>
        public GuardUint TitleID{get;set;}
    
        /// <summary>
        ///   SakashoユーザーID制約: 0以上
        /// </summary>
        public GuardUint SakashoUserId{get;set;}
    
        /// <summary>
        ///   PvPポイント制約: 0以上
        /// </summary>
        public GuardInt CoinNum{get;set;}
    
        /// <summary>
        ///   ダスト制約: 0以上
        /// </summary>
        public GuardInt DustNum{get;set;}
    
        /// <summary>
        ///   アリーナチップ制約: 0以上
        /// </summary>
        public GuardInt ArenaChipNum{get;set;}
    
        /// <summary>
        ///   インダクションストーリー再生に関して
        /// </summary>
        public bool ReviewStoryConditionFlg{get;set;}
    
        /// <summary>
        ///   カード獲得リザルトの再生フラグ
        /// </summary>
        public bool ReviewCardConditionFlg{get;set;}
    
        /// <summary>
        ///   ランクアップリザルトの再生に関して
        /// </summary>
        public bool ReviewRankupConditionFlg{get;set;}
    
        /// <summary>
        ///   ストーリーインダクションID制約: 0以上
        /// </summary>
        public GuardUint StoryInductionId{get;set;}
    
        /// <summary>
        ///   リザルトインダクションID制約: 0以上
        /// </summary>
        public GuardUint RankMatchResultInductionId{get;set;}
    
        /// <summary>
        ///   ユーザーの登録日時
        /// </summary>
        public GuardString RegisteredDateTime{get;set;}
    
        /// <summary>
        ///   最終無料ガチャ実行日時
        /// </summary>
        public GuardString LastFreeGachaExecutedDateTime{get;set;}
    
        /// <summary>
        ///   最終バトル日時
        /// </summary>
        public GuardString LastBattleDateTime{get;set;}
    
        /// <summary>
        ///   チュートリアル状態
        /// </summary>
        public bool TutorialCleared{get;set;}
      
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
            // ID goes through uint.Parse, so negative text throws OverflowException, and a null
            // value throws at ToString.
            ID = uint.Parse(dict["ID"].ToString());
            // UserName goes through an as string cast, so a non-string value reaches
            // GuardString.Parse as null; RegisteredDateTime and LastFreeGachaExecutedDateTime are
            // read the same way.
            UserName = GuardString.Parse(dict["UserName"] as string);
            TitleID = GuardUint.Parse(dict["TitleID"].ToString());
            SakashoUserId = GuardUint.Parse(dict["SakashoUserId"].ToString());
            CoinNum = GuardInt.Parse(dict["CoinNum"].ToString());
            DustNum = GuardInt.Parse(dict["DustNum"].ToString());
            // ArenaChipNum is optional: a missing key or a null value gives a fresh GuardInt
            // instead of throwing, so dictionaries without this key still load.
            ArenaChipNum = dict.Contains("ArenaChipNum") ? dict["ArenaChipNum"] != null ? GuardInt.Parse(dict["ArenaChipNum"].ToString()) : new GuardInt() : new GuardInt();
            // The review flags are required and read through ToString and bool.Parse, which
            // ignores case. A boxed true (text "True") and the string "true" both parse, while 1
            // or "yes" throw FormatException.
            ReviewStoryConditionFlg = bool.Parse(dict["ReviewStoryConditionFlg"].ToString());
            ReviewCardConditionFlg = bool.Parse(dict["ReviewCardConditionFlg"].ToString());
            ReviewRankupConditionFlg = bool.Parse(dict["ReviewRankupConditionFlg"].ToString());
            // Both induction IDs are optional in the same way, each defaulting to a fresh
            // GuardUint when absent or null.
            StoryInductionId = dict.Contains("StoryInductionId") ? dict["StoryInductionId"] != null ? GuardUint.Parse(dict["StoryInductionId"].ToString()) : new GuardUint() : new GuardUint();
            RankMatchResultInductionId = dict.Contains("RankMatchResultInductionId") ? dict["RankMatchResultInductionId"] != null ? GuardUint.Parse(dict["RankMatchResultInductionId"].ToString()) : new GuardUint() : new GuardUint();
            RegisteredDateTime = GuardString.Parse(dict["RegisteredDateTime"] as string);
            LastFreeGachaExecutedDateTime = GuardString.Parse(dict["LastFreeGachaExecutedDateTime"] as string);
            // The null check runs before the as cast, so a present non-string value still reaches
            // GuardString.Parse as null, while a missing key or a null value gets a fresh
            // GuardString.
            LastBattleDateTime = dict.Contains("LastBattleDateTime") ? dict["LastBattleDateTime"] != null ? GuardString.Parse(dict["LastBattleDateTime"] as string) : new GuardString() : new GuardString();
            // TutorialCleared defaults to false when missing or null; when present, it follows the
            // same bool.Parse rules as the review flags.
            TutorialCleared = dict.Contains("TutorialCleared") ? dict["TutorialCleared"] != null ? bool.Parse( dict["TutorialCleared"].ToString() ) : false : false;
        }
    
        /// <summary>
        ///   辞書型にして取得するメソッドです。
        /// Clone()、汎用データの提供に使用する事ができます。
        /// </summary>
        /// <returns>Dictionary</returns>
        [UnityEngine.Scripting.Preserve]
        public override IDictionary ToDict()
        {
            // Every key is written whether or not Init found it, so optional fields appear in the
            // output. A clone therefore takes none of the numeric or flag fallback paths.
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)ID;
            dict["UserName"] = (string)UserName;
            dict["TitleID"] = (long)TitleID;
            dict["SakashoUserId"] = (long)SakashoUserId;
            dict["CoinNum"] = (long)CoinNum;
            dict["DustNum"] = (long)DustNum;
            dict["ArenaChipNum"] = (long)ArenaChipNum;
            // Flags are boxed as bool, whose text form is "True" or "False", exactly what
            // bool.Parse in Init reads back.
            dict["ReviewStoryConditionFlg"] = (bool)ReviewStoryConditionFlg;
            dict["ReviewCardConditionFlg"] = (bool)ReviewCardConditionFlg;
            dict["ReviewRankupConditionFlg"] = (bool)ReviewRankupConditionFlg;
            dict["StoryInductionId"] = (long)StoryInductionId;
            dict["RankMatchResultInductionId"] = (long)RankMatchResultInductionId;
            dict["RegisteredDateTime"] = (string)RegisteredDateTime;
            dict["LastFreeGachaExecutedDateTime"] = (string)LastFreeGachaExecutedDateTime;
            dict["LastBattleDateTime"] = (string)LastBattleDateTime;
            dict["TutorialCleared"] = (bool)TutorialCleared;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserProfileDataEntry( ToDict() );
        }
    }
}
