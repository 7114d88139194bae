namespace Mana.Dao.PlayerData
{
    using System;
    using Mana.Dao;
    using System.Collections;
    using System.Collections.Generic;
    using TeldaRel.Transaction;
    using Mana.Dao.PlayerData;
    
    /// <summary>
    ///ユーザーランキングスコアDAOクラス
    /// </summary>
    public class UserRankingScoreData : TeldaRel.Transaction.PlayerDaoBase<UserRankingScoreDataEntry>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="list">初期化情報を持つDictionaryのリスト</param>
        /// <exception cref="System.InvalidOperationException">不正な情報が指定されたときに発生｡</exception>
        public UserRankingScoreData(IList list)
            : base(list)
        {
        }
    
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">初期化情報を持つDictionary</param>
        /// <exception cref="System.InvalidOperationException">不正な情報が指定されたときに発生｡</exception>
        public UserRankingScoreData(IDictionary dict)
            : base(dict)
        {
        }
    }
}
