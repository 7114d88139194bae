/*
 * Maps the player's stored title entries to UserTitleModel objects and writes models back through
 * a caller-supplied transaction. All reads pass through _CreateByEntry. All writes pass through
 * the model-based Store, which finds or inserts an entry by ID and registers it. The title-ID
 * helpers build models with CreateAll and then search or store them.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using UnityEngine;

namespace Mana.Repository.PlayerData
{
    /// <summary>
    /// 所持称号リポジトリ
    /// </summary>
    public class UserTitleRepository : PlayerDaoRepositoryBase<UserTitleData, UserTitleDataEntry, UserTitleModel>
    {
        public override UserTitleModel CreateById(uint id)
        {
            // ID 0 is treated as no entry, so null comes back without any lookup.
            if (id == 0)
            {
                return null;
            }

            var entry = GetEntry(id);

            if (entry == null)
            {
                return null;
            }

            return _CreateByEntry(entry);
        }

        public override List<UserTitleModel> CreateAll()
        {
            return GetAllEntries().Select((entry) =>
            {
                return _CreateByEntry(entry);
            }).ToList();
        }

        private UserTitleModel _CreateByEntry(UserTitleDataEntry daoEntry)
        {
            var model = new UserTitleModel(daoEntry.ID, daoEntry.TitleId);
            return model;
        }

        public override void Store(UserTitleModel model, IStorableDaoTransaction tx)
        {
            // Gets the entry for model.ID, or inserts one because isAutoIncrement is set. The
            // title ID is then copied onto it, and registering it makes the change part of the
            // transaction.
            var entry = GetEntryOrInsert(model.ID, isAutoIncrement: true);

            entry.TitleId = model.TitleId;
            tx.Register(entry);
        }

        /// <summary>
        /// Converts the initial-title model into a UserTitleModel with the same ID and title ID,
        /// then saves it through the regular Store path.
        /// </summary>
        public void Store(InitTitleModel model, IStorableDaoTransaction tx)
        {
            var userTitleModel = new UserTitleModel(model.ID, model.TitleId);
            Store(userTitleModel, tx);
        }

        public void GiveByTitleId(uint titleId, IStorableDaoTransaction tx)
        {
            var list = CreateAll();

            // The model is built with ID 0, so Store gets its entry from GetEntryOrInsert rather
            // than from an existing ID.
            var userTitleModel = new UserTitleModel(0, titleId);

            Store(userTitleModel, tx);
        }

        public void UpdateSameTitleByTitleId(uint titleId, IStorableDaoTransaction tx)
        {
            // First throws InvalidOperationException when no owned title has this ID. If several
            // match, only the first one is stored again.
            var targetModel = CreateAll()
                .First(item =>
                {
                    return item.TitleId == titleId;
                });

            Store(targetModel, tx);
        }

        public bool HasByTitleId(uint titleId)
        {
            var list = CreateAll();
            // Does a linear search over every owned title and returns true as soon as any title
            // has the given title ID.
            var foundModel = list.Find(model => model.TitleId == titleId);
            return foundModel != null;
        }
    }
}
