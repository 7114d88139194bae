/*
 * Builds initial deck models by joining each initial deck master row with the text row of the same
 * id, both from the injected master context. CreateById does the join, CreateAll repeats it for
 * each row's id, and _CreateByEntry builds the model, turning a null card id list into an empty
 * array. A missing text row is replaced by an empty entry, which debug builds fill with a message
 * naming the deck id.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 初期デッキのマスタリポジトリ
    /// </summary>
    public class InitDeckRepository : MasterDaoRepositoryBase<InitDeckMaster, InitDeckMasterEntry, InitDeckModel>
    {
        /// <summary>
        /// Holds both the deck table and its text table; lookups here never use the base class's
        /// own entries.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public InitDeckRepository(IDefaultMasterContext masterContext)
        {
            this._masterContext = masterContext;
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InitDeckModel CreateById(uint id)
        {
            // Id 0 returns null without touching either table.
            if (id == 0) return null;

            var entry = this._masterContext.InitDeckMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "InitDeckのID:" + id + "がnullです");

            var textEntry = this._masterContext.InitDeckTextMaster.GetEntry(id);

            return this._CreateByEntry(entry, textEntry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InitDeckModel> CreateAll()
        {
            var entries = this._masterContext.InitDeckMaster.GetAllEntries();
            var models = new List<InitDeckModel>();

            for (var i = 0; i < entries.Count; i++)
            {
                // Each row goes back through CreateById, so the entry is fetched twice and its
                // text row is joined. A row with ID 0 adds null.
                models.Add(this.CreateById(entries[i].ID));
            }

            return models;
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InitDeckModel _CreateByEntry(InitDeckMasterEntry daoEntry, InitDeckTextMasterEntry textDaoEntry)
        {
            // テキストのEntryが見つからない場合は IDを表示させる
            if (textDaoEntry == null)
            {
                // The empty entry lets Name be read below even when the text table has no row for
                // this deck.
                textDaoEntry = new InitDeckTextMasterEntry();

                // Only Unity development builds write the missing-row message into each property
                // except ID and IDAsString. Release builds keep the empty entry's starting values.
                if (Debug.isDebugBuild)
                {
                    foreach (var p in textDaoEntry.GetType().GetProperties())
                    {
                        if (p.Name == "ID") continue;
                        if (p.Name == "IDAsString") continue;

                        p.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }

            // The card ids are unwrapped from their guards in table order.
            var cardIds = daoEntry.CardIds == null ? new uint[0] : daoEntry.CardIds.Select(cardId => (uint)cardId).ToArray();

            // Name is the only value taken from the text table. The card ids, alliance and
            // guardian come from the main row, with alliance and guardian cast to uint.
            return new InitDeckModel(
                daoEntry.ID,
                cardIds,
                (uint)daoEntry.AllianceId,
                (uint)daoEntry.GuardianId,
                textDaoEntry.Name);
        }
    }
}
