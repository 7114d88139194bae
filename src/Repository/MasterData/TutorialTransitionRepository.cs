/*
 * Builds TutorialTransitionModel objects straight from tutorial transition master entries, with no
 * text master and no master context; entries come from the base class's GetEntry and
 * GetAllEntries.
 */
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Repository.MasterData
{
	public class TutorialTransitionRepository : MasterDaoRepositoryBase<TutorialTransitionMaster, TutorialTransitionMasterEntry, TutorialTransitionModel>
	{
		public TutorialTransitionRepository()
		{
		}

		public override TutorialTransitionModel CreateById(uint id)
		{
			if (id == 0u)
			{
				return null;
			}
			// A missing entry returns null here instead of going through an assert.
			TutorialTransitionMasterEntry entry = GetEntry(id);
			if (entry == null)
			{
				return null;
			}
			return _CreateByEntry(entry);
		}

		public override List<TutorialTransitionModel> CreateAll()
		{
			// Maps each entry directly rather than through CreateById, so no ID 0 check applies.
			return GetAllEntries().Select((TutorialTransitionMasterEntry entry) => _CreateByEntry(entry)).ToList();
		}

		private TutorialTransitionModel _CreateByEntry(TutorialTransitionMasterEntry daoEntry)
		{
			return new TutorialTransitionModel(daoEntry.ID, daoEntry.Order, daoEntry.SceneType, daoEntry.ParamId1, daoEntry.ParamText1, daoEntry.ParamText2);
		}

	}
}
