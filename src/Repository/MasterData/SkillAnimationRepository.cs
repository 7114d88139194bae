/*
 * Maps skill animation master rows, read through the base repository, into models. Each model
 * holds the trigger, launch, shot, hit, return and cut-in values, their position types, the hit
 * timing, the shot type and the reverse shot and hit entries. CreateById and CreateAll both go
 * through _CreateByEntry.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
	public class SkillAnimationRepository : MasterDaoRepositoryBase<SkillAnimationMaster, SkillAnimationMasterEntry, SkillAnimationModel>
	{
		public SkillAnimationRepository()
		{
		}

		public override SkillAnimationModel CreateById(uint id)
		{
			// ID 0 or an ID with no master row gives null rather than a model.
			if (id == 0)
			{
				return null;
			}

			SkillAnimationMasterEntry daoEntry = this.GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return this._CreateByEntry(daoEntry);
		}

		public override List<SkillAnimationModel> CreateAll()
		{
			// Every row is converted, in the order in which GetAllEntries returns the rows.
			return this.GetAllEntries().Select((SkillAnimationMasterEntry entry) =>
			{
				return this._CreateByEntry(entry);
			}).ToList();
		}

		#region ModelCreate

		private SkillAnimationModel _CreateByEntry(SkillAnimationMasterEntry daoEntry)
		{
			SkillAnimationModel e = new SkillAnimationModel(
				daoEntry.ID,
				daoEntry.Trigger,
				daoEntry.Launch,
				daoEntry.Shot,
				daoEntry.Hit,
				daoEntry.ReturnShot,
				daoEntry.ReturnHit,
				daoEntry.CutIn,
				daoEntry.TriggerPositionType,
				daoEntry.CutInPositionType,
				daoEntry.LaunchPositionType,
				daoEntry.ShotPositionType,
				daoEntry.HitPositionType,
				daoEntry.HitTiming,
				daoEntry.ShotType,
				daoEntry.ReverseShot,
				daoEntry.ReverseHit);
			return e;
		}
		#endregion
	}
}
