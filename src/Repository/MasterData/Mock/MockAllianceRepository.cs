/*
 * Builds alliance models from fixture tables. PutFixtures loads the alliance rows through the base
 * class and the matching text rows into _cachedTextDaoEntry, and CreateById joins the two by ID,
 * so PutFixtures has to run before any CreateById.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mana.Repository.MasterData.Mock
{
    /// <summary>
    /// Mock alliance repository; the model takes the ID and the texts of the alliance text table.
    /// </summary>
    public class MockAllianceRepository : MockMasterDaoRepositoryBase<Dao.MasterData.AllianceMaster, Dao.MasterData.AllianceMasterEntry, Model.MasterData.AllianceModel>
    {
        Dictionary<uint, Dao.MasterData.AllianceTextMasterEntry> _cachedTextDaoEntry = new Dictionary<uint, Dao.MasterData.AllianceTextMasterEntry>();

        public override void PutFixtures(string tableName)
        {
            base.PutFixtures(tableName);
            // The text table name is derived from the master one, so "AllianceMaster" loads
            // "AllianceTextMaster".
            _LoadText<Dao.MasterData.AllianceTextMasterEntry>(tableName.Replace("Master", "TextMaster"), _cachedTextDaoEntry);
        }

        public override Model.MasterData.AllianceModel CreateById(uint id)
        {
            if (id == 0)
                return null;
            // Both lookups use the dictionary indexer, so an ID missing from either table throws
            // KeyNotFoundException.
            var dao = _cachedDaoEntry[id];
            var daoText = _cachedTextDaoEntry[id];

            return new Model.MasterData.AllianceModel(dao.ID, daoText.Name, daoText.SubName, daoText.RubyName, daoText.Description);
        }

        public override List<Model.MasterData.AllianceModel> CreateAll()
        {
            return GetAllEntries().Select(entry => CreateById(entry.ID)).ToList();
        }
    }
}
