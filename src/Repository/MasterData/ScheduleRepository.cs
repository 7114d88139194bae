/*
 * Turns schedule master rows, read through the base repository, into schedule models with open and
 * close times and weekly or daily repeat settings. CreateById and GetByScheduleId share
 * _CreateByEntry but differ on a missing schedule: the first returns null, and the second returns
 * an always-open schedule.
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
	public class ScheduleRepository : MasterDaoRepositoryBase<ScheduleMaster, ScheduleMasterEntry, ScheduleModel>
	{
		public ScheduleRepository()
		{
		}
		public ScheduleRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}

		public override ScheduleModel CreateById(uint id)
		{
			if (id == 0)
			{
				return null;
			}

			ScheduleMasterEntry daoEntry = this.GetEntry(id);
			if (daoEntry == null)
			{
				return null;
			}
			return this._CreateByEntry(daoEntry);
		}

		public override List<ScheduleModel> CreateAll()
		{
			return this.GetAllEntries().Select((ScheduleMasterEntry entry) =>
			{
				return this._CreateByEntry(entry);
			}).ToList();
		}

		#region ModelCreate

		private ScheduleModel _CreateByEntry(ScheduleMasterEntry daoEntry)
		{
			ScheduleModel e = new ScheduleModel(
				daoEntry.ID,
				daoEntry.Title,
				daoEntry.OpenedAt,
				daoEntry.ClosedAt,
				daoEntry.RepeatKind,
				daoEntry.RepeatWeekly,
				daoEntry.RepeatDailyOpenAt,
				daoEntry.RepeatDailyCloseAt);
			return e;
		}
		#endregion

		#region DI_Interface
		private IDefaultMasterContext _masterContext;

		/// <summary>
		/// Unlike GetRepository in the other repositories here, this one takes the context from the
		/// caller rather than from MasterContextMap.Default.
		/// </summary>
		public static ScheduleRepository GetRepository(IDefaultMasterContext masterContext)
		{
			return new ScheduleRepository(masterContext);
		}

		public ScheduleModel GetByScheduleId(uint id)
		{
			// Here ID 0 and an ID with no master row both fall back to ScheduleModel.AlwaysOpen.
			if (id == 0)
			{
				return ScheduleModel.AlwaysOpen;
			}

			ScheduleMasterEntry daoEntry = this.GetEntry(id);
			if (daoEntry == null)
			{
				return ScheduleModel.AlwaysOpen;
			}
			return this._CreateByEntry(daoEntry);
		}
		#endregion
	}
}
