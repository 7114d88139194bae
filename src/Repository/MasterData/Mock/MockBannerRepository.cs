/*
 * Builds banner models from two caches: the base class's banner rows and a text cache filled by
 * PutFixtures from a matching text table. CreateById joins the two by the same ID, so PutFixtures
 * must run before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    public class MockBannerRepository : MockMasterDaoRepositoryBase<Dao.MasterData.BannerMaster, Dao.MasterData.BannerMasterEntry, Model.MasterData.BannerModel>
    {
        /// <summary>
        /// Text rows keyed by the same ID as the banner rows. They supply Param1 and Param2.
        /// </summary>
        Dictionary<uint, Dao.MasterData.BannerTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.BannerTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name comes from the banner table name, so "BannerMaster" becomes
            // "BannerTextMaster". Replace changes every "Master" in the name.
            _LoadText<Dao.MasterData.BannerTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.BannerModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            var dao = _cachedDaoEntry[id];
            if (dao == null)
                return null;

            // Dictionary indexing throws KeyNotFoundException when an ID has a banner row but no
            // text row, so every banner ID needs a text entry.
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.BannerModel(dao.ID, dao.ImagePath, dao.BannerType, dao.ConditionType, dao.ConditionId, dao.DisplayOrder, dao.IsForBeginner, dao.StartedAt, dao.EndedAt, daoText.Param1, daoText.Param2);
        }

        public override List<Model.MasterData.BannerModel> CreateAll()
        {
            return GetAllEntries().Select (entry => CreateById(entry.ID)).ToList();
        }
    }
}
