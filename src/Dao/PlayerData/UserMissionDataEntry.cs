/*
 * Holds progress on one mission: the mission ID, a MissionStatus enum, a signed achievement count
 * and a reset time kept as text. Init requires every key, including MissionStatus. ToDict writes
 * the status as int and the numbers as long, so the dictionary Clone passes on has every key Init
 * looks up.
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
    ///ユーザーミッションエントリクラス
    /// </summary>
    public class UserMissionDataEntry : TeldaRel.Transaction.DaoEntry, ISchemaConvertible
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// パース可能で無いType、及び制約情報が付いていないStringプロパティにセットされた場合に
        /// 発生下に置く｡
        /// </exception>
        public UserMissionDataEntry()
        {
            // MissionStatus is not assigned and so starts at the enum's zero value; CurrentNum
            // uses GuardInt, the signed guard type.
            MissionID = new GuardUint();
            CurrentNum = new GuardInt();
            ResetsAt = new GuardString();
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
        public UserMissionDataEntry(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   ミッションID制約: 0以上
        /// </summary>
        public GuardUint MissionID{get;set;}
    
        /// <summary>
        ///   ミッションステータス
        /// </summary>
        public Mana.Model.Mission.MissionStatus MissionStatus{get;set;}
    
        /// <summary>
        ///   達成回数制約: 0以上
        /// </summary>
        public GuardInt CurrentNum{get;set;}
    
        /// <summary>
        ///   リセット日時
        /// </summary>
        public GuardString ResetsAt{get;set;}
      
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
            // ID goes through uint.Parse, so text such as "-1" throws OverflowException.
            ID = uint.Parse(dict["ID"].ToString());
            MissionID = GuardUint.Parse(dict["MissionID"].ToString());
            // MissionStatus is required, and a missing key or null value throws at ToString. The
            // parsed integer is cast without a range check, so "7" yields status 7 whether or not
            // the enum names it.
            MissionStatus = (Mana.Model.Mission.MissionStatus)int.Parse( dict["MissionStatus"].ToString() );
            CurrentNum = GuardInt.Parse(dict["CurrentNum"].ToString());
            // The as string cast means a non-string value, such as a number, reaches
            // GuardString.Parse as null.
            ResetsAt = GuardString.Parse(dict["ResetsAt"] as string);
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
            dict["MissionID"] = (long)MissionID;
            // The status is boxed as int, not as long like the other numbers, so a direct reader
            // must unbox it as int. Init reads it through ToString and accepts either.
            dict["MissionStatus"] = (int)MissionStatus;
            dict["CurrentNum"] = (long)CurrentNum;
            dict["ResetsAt"] = (string)ResetsAt;
            return dict;
        }
    
        /// <summary>
        ///   このエントリのクローンを生成します
        /// </summary>
        /// <returns>クローンしたエントリ</returns>
        [UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            return new UserMissionDataEntry( ToDict() );
        }
    }
}
