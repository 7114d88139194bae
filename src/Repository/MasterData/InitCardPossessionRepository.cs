/*
 * Turns rows of the initial card possession master, read through the base class, into models
 * holding a card id and a count. CreateById and CreateAll both finish in _CreateByEntry.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 初期カード所持のマスタリポジトリ
    /// </summary>
    public class InitCardPossessionRepository : MasterDaoRepositoryBase<InitCardPossessionMaster, InitCardPossessionMasterEntry, InitCardPossessionModel>
    {
        public InitCardPossessionRepository()
        {
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InitCardPossessionModel CreateById(uint id)
        {
            // Id 0 returns null before the table is read.
            if (id == 0) return null;

            var entry = GetEntry(id);
            // A missing entry gives null; callers must check for null.
            if (entry == null) return null;

            return this._CreateByEntry(entry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InitCardPossessionModel> CreateAll()
        {
            // Rows are not filtered, so a row with ID 0 is included here even though CreateById
            // rejects id 0. An empty table gives an empty list.
            return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InitCardPossessionModel _CreateByEntry(InitCardPossessionMasterEntry daoEntry)
        {
            // CardId is cast to uint and Num to int; no other conversion or range check is done.
            return new InitCardPossessionModel(daoEntry.ID, (uint)daoEntry.CardId, (int)daoEntry.Num);
        }
    }
}
