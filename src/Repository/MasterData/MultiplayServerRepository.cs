/*
 * Turns multiplay server master rows into MultiplayServerModel objects holding the ID, game ID and
 * app ID. CreateById looks up one row through the base's GetEntry, and CreateAll maps every row.
 * Both share _CreateByEntry, so any field added to the model needs to be passed only there.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using static Mana.Model.Config;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    public class MultiplayServerRepository : MasterDaoRepositoryBase<MultiplayServerMaster, MultiplayServerMasterEntry, MultiplayServerModel>
    {
        #region constructor

        public MultiplayServerRepository()
        {
        }

        #endregion

        #region implementation

        public override MultiplayServerModel CreateById(uint id)
        {
            // ID 0 returns null without a lookup.
            if (id == 0) {
                return null;
            }

            // A missing row also yields null instead of a model.
            MultiplayServerMasterEntry entry = this.GetEntry(id);
            if (entry == null) {
                return null;
            }
            
            return this._CreateByEntry(entry);
        }

        public override List<MultiplayServerModel> CreateAll()
        {
            // Maps entries directly instead of going through CreateById, so an entry with ID 0
            // still becomes a model here.
            return this.GetAllEntries()
                .Select(entry => _CreateByEntry(entry))
                .ToList();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Copies the three fields into a new model.
        /// </summary>
        private MultiplayServerModel _CreateByEntry(MultiplayServerMasterEntry daoEntry)//MultiplayServerRepository.cs::_CreateByEntry
        {
            var model = new MultiplayServerModel(
                daoEntry.ID,
				daoEntry.SakashoGameId,
				daoEntry.MultiplayServerAppId
            );
            return model;
        }

        #endregion
    }
}
