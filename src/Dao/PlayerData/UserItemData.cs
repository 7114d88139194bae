/*
 * Collection DAO for owned-item entries: PlayerDaoBase is typed with UserItemDataEntry, and the
 * two constructors forward either a list of dictionaries or one dictionary to it unchanged.
 */
namespace Mana.Dao.PlayerData
{
    using System;
    using Mana.Dao;
    using System.Collections;
    using System.Collections.Generic;
    using TeldaRel.Transaction;
    using Mana.Dao.PlayerData;
    
    /// <summary>
    ///ユーザーアイテムDAOクラス
    /// </summary>
    public class UserItemData : TeldaRel.Transaction.PlayerDaoBase<UserItemDataEntry>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list">初期化情報を持つDictionaryのリスト</param>
        /// <exception cref="System.InvalidOperationException">不正な情報が指定されたときに発生｡</exception>
        public UserItemData(IList list)
            : base(list)
        {
        }
    
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">初期化情報を持つDictionary</param>
        /// <exception cref="System.InvalidOperationException">不正な情報が指定されたときに発生｡</exception>
        public UserItemData(IDictionary dict)
            : base(dict)
        {
        }
    
        /// <summary>
        ///   このDAOの複製を作成します
        /// </summary>
        /// <returns>複製されたDAO</returns>
        [UnityEngine.Scripting.Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // Cloning goes through ToDict() and a constructor of this class, so the result is a
            // distinct UserItemData instance whose content comes from that conversion.
            return new UserItemData(ToDict());
        }
    }
}
