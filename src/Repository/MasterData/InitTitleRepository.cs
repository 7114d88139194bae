/*
 * Builds initial title models, each holding an entry's ID and TitleId, from entries fetched
 * through the base repository's GetEntry and GetAllEntries rather than a master context.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 初期称号のマスタリポジトリ
    /// </summary>
    public class InitTitleRepository : MasterDaoRepositoryBase<InitTitleMaster, InitTitleMasterEntry, InitTitleModel>
    {
        public InitTitleRepository()
        {
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InitTitleModel CreateById(uint id)
        {
            // ID 0 and an ID with no entry both give null, so a null result does not tell the two
            // cases apart.
            if (id == 0) return null;

            var entry = GetEntry(id);
            // A missing entry gives null; callers must check for null.
            if (entry == null) return null;

            return this._CreateByEntry(entry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InitTitleModel> CreateAll()
        {
            // Every entry is mapped, in the order GetAllEntries returns them.
            return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InitTitleModel _CreateByEntry(InitTitleMasterEntry daoEntry)
        {
            return new InitTitleModel(daoEntry.ID, daoEntry.TitleId);
        }
    }
}
