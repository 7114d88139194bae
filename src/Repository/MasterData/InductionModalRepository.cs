/*
 * Builds induction modal models from the modal master table joined by id with its text table, both
 * reached through the injected master context. CreateById does the join and passes both rows to
 * _CreateByEntry. CreateAll and CreateByCondition first find ids, then go through CreateById. A
 * missing text row becomes an empty entry, and debug builds fill it with a message naming the
 * row's id.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.MasterContext;
using Mana.Model.Induction;
using Mana.Model.MasterData;
using UnityEngine;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// 誘導モーダルのマスタリポジトリ
    /// </summary>
    public class InductionModalRepository : MasterDaoRepositoryBase<InductionModalMaster, InductionModalMasterEntry, InductionModalModel>
    {
        /// <summary>
        /// Holds both the modal table and its text table; every lookup here uses it.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        public InductionModalRepository(IDefaultMasterContext masterContext)
        {
            this._masterContext = masterContext;
        }

        /// <summary>
        /// IDから作成
        /// </summary>
        public override InductionModalModel CreateById(uint id)
        {
            // Id 0 returns null with no lookup.
            if (id == 0) return null;

            var entry = this._masterContext.InductionModalMaster.GetEntry(id);
            MANA_ASSERT.IsNotNull(entry, Mana.Model.Config.ErrorCode.IS_NULL, "InductionModalのID:" + id + "がnullです");

            // No check here: a missing text row is handled in _CreateByEntry.
            var textEntry = this._masterContext.InductionModalTextMaster.GetEntry(id);

            return this._CreateByEntry(entry, textEntry);
        }

        /// <summary>
        /// 全ての要素を取得
        /// </summary>
        public override List<InductionModalModel> CreateAll()
        {
            var entries = this._masterContext.InductionModalMaster.GetAllEntries();
            var models = new List<InductionModalModel>();

            for (var i = 0; i < entries.Count; i++)
            {
                // Going through CreateById means each row's main entry is fetched again and its
                // text row is looked up.
                models.Add(this.CreateById(entries[i].ID));
            }

            return models;
        }

        /// <summary>
        /// 条件の種類とIDに一致する最初の誘導を取得する。無ければnull
        /// </summary>
        public InductionModalModel CreateByCondition(ConditionType conditionType, uint conditionId)
        {
            // Scans the whole table in order and takes the first row matching both condition type
            // and id, so later rows with the same pair are never reached. That row is then fetched
            // again by id through CreateById.
            var entry = this._masterContext.InductionModalMaster.GetAllEntries()
                .FirstOrDefault(e => e.ConditionType == conditionType && e.ConditionId == conditionId);
            if (entry == null) return null;

            return this.CreateById(entry.ID);
        }

        /// <summary>
        /// Entryから作成
        /// </summary>
        private InductionModalModel _CreateByEntry(InductionModalMasterEntry daoEntry, InductionModalTextMasterEntry textDaoEntry)
        {
            // テキストのEntryが見つからない場合は IDを表示させる
            if (textDaoEntry == null)
            {
                // The empty entry lets Text1 and Text2 be read below without a null check.
                textDaoEntry = new InductionModalTextMasterEntry();

                if (Debug.isDebugBuild)
                {
                    // Only debug builds write the missing-row message into each public property
                    // except ID and IDAsString.
                    foreach (var p in textDaoEntry.GetType().GetProperties())
                    {
                        if (p.Name == "ID") continue;
                        if (p.Name == "IDAsString") continue;

                        p.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
                    }
                }
            }

            // Text1 and Text2 come from the text table; every other value comes from the main row.
            return new InductionModalModel(
                daoEntry.ID,
                daoEntry.ConditionType,
                daoEntry.ConditionId,
                daoEntry.ShowingPlace,
                daoEntry.ModalType,
                daoEntry.Param1,
                daoEntry.CharacterId,
                daoEntry.VoiceName,
                daoEntry.DescriptionImageName,
                textDaoEntry.Text1,
                textDaoEntry.Text2);
        }
    }
}
