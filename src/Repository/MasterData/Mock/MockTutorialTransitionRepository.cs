/*
 * Builds TutorialTransitionModel objects for a mock repository from the master rows alone. It
 * keeps no text table and does not override PutFixtures, so whatever the base loads is all
 * CreateById and CreateAll read.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;

namespace Mana.Repository.MasterData.Mock
{
    public class MockTutorialTransitionRepository : MockMasterDaoRepositoryBase<TutorialTransitionMaster, TutorialTransitionMasterEntry, TutorialTransitionModel>
   {
       #region constructor

       public MockTutorialTransitionRepository()
       {
       }

       #endregion

       #region implementation

       public override TutorialTransitionModel CreateById(uint id)
       {
            // ID 0 returns null.
            if (id == 0) {
                return null;
            }

            TutorialTransitionMasterEntry entry = this._cachedDaoEntry[id];
            if (entry == null) {
                return null;
            }
            
            // Every field, including both parameter texts, comes from the master row, since this
            // repository has no separate text table.
            TutorialTransitionModel model = new TutorialTransitionModel(
                entry.ID, 
                entry.Order, 
                entry.SceneType, 
                entry.ParamId1, 
                entry.ParamText1, 
                entry.ParamText2
            );
            
            return model;
       }

       public override List<TutorialTransitionModel> CreateAll()
       {
            // Gives one element per cached entry, in order. An entry whose ID is 0 gives null.
            return this.GetAllEntries()
                .Select(entry => this.CreateById(entry.ID))
                .ToList();
       }
       #endregion
   }
}
