/*
 * Builds gacha feature card models from the master table reached through the base class's
 * GetEntry, GetAllEntries and GetAllMatchedEntry. Every lookup path ends in _CreateByEntry, which
 * copies the id, gacha id, card id, display order and comment into a new model.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// ガチャ目玉カードのマスタリポジトリ
    /// </summary>
    public class GachaFeatureCardRepository : MasterDaoRepositoryBase<GachaFeatureCardMaster, GachaFeatureCardMasterEntry, GachaFeatureCardModel>
    {
        public GachaFeatureCardRepository()
        {
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override GachaFeatureCardModel CreateById(uint id)
        {
            // Id 0 returns null before any lookup is made.
            if (id == 0) return null;

            var entry = GetEntry(id);
            // A missing entry gives null; callers must check for null.
            if (entry == null) return null;

            return this._CreateByEntry(entry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<GachaFeatureCardModel> CreateAll()
        {
            // Rows keep table order, and an empty table gives an empty list.
            return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// 指定ガチャの目玉カードを全て取得する (table order; callers sort by DispOrder)
        /// </summary>
        public List<GachaFeatureCardModel> CreateByGachaHallId(uint gachaHallId)
        {
            // A gacha hall id that matches no row yields an empty list, not null.
            return GetAllMatchedEntry(entry => entry.GachaId == gachaHallId).Select(entry => this._CreateByEntry(entry)).ToList();
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private GachaFeatureCardModel _CreateByEntry(GachaFeatureCardMasterEntry daoEntry)
        {
            return new GachaFeatureCardModel(daoEntry.ID, daoEntry.GachaId, daoEntry.CardId, daoEntry.DispOrder, daoEntry.Comment);
        }
    }
}
