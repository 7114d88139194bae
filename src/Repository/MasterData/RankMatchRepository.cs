/*
 * Builds rank match models by joining each rank match master row with the text master row of the
 * same ID. CreateById fetches both rows from the context given to the constructor and passes them
 * to _CreateByEntry. CreateAll repeats CreateById for every master row, so each row goes through
 * the same assert and text lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using static Mana.Model.Config;

namespace Mana.Repository.MasterData
{
	public class RankMatchRepository : MasterDaoRepositoryBase<RankMatchMaster, RankMatchMasterEntry, RankMatchModel>
	{

		private IDefaultMasterContext _masterContext;

		public RankMatchRepository()
		{
		}

		public RankMatchRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}
		public static RankMatchRepository GetRepository()
		{
			// Binds to MasterContextMap.Default; the parameterless constructor leaves the context
			// unset, and CreateById and CreateAll both read it.
			return new RankMatchRepository(MasterContextMap.Default);
		}

		public override RankMatchModel CreateById(uint id)
		{
			// ID 0 means no rank match and returns null before the context is touched.
			if (id == 0)
			{
				return null;
			}

			RankMatchMasterEntry daoEntry = this._masterContext.RankMatchMaster.GetEntry(id);
			MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "RankMatchのID:" + id + "がnullです");
			RankMatchTextMasterEntry textDaoEntry = this._masterContext.RankMatchTextMaster.GetEntry(id);
			RankMatchModel e = this._CreateByEntry(daoEntry, textDaoEntry);
			return e;
		}

		public override List<RankMatchModel> CreateAll()
		{
			IList<RankMatchMasterEntry> daoEntryList = this._masterContext.RankMatchMaster.GetAllEntries();

			List<RankMatchModel> entryList = new List<RankMatchModel>();

			for (int i = 0; i < daoEntryList.Count; i++)
			{
				entryList.Add(this.CreateById(daoEntryList[i].ID));
			}
			return entryList;
		}

		#region ModelCreate

		private RankMatchModel _CreateByEntry(RankMatchMasterEntry daoEntry, RankMatchTextMasterEntry textDaoEntry)
		{
			// A missing text row is replaced by an empty one. Debug builds also fill every
			// property except ID and IDAsString with a message naming the missing ID, so gaps show
			// on screen.
			if (textDaoEntry == null)
			{
				textDaoEntry = new RankMatchTextMasterEntry();
				if (UnityEngine.Debug.isDebugBuild)
				{
					var properties = textDaoEntry.GetType().GetProperties();
					foreach (var property in properties)
					{
						if (property.Name == "ID") continue;
						if (property.Name == "IDAsString") continue;
						property.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
					}
				}
			}

			RankMatchModel e = new RankMatchModel(
				daoEntry.ID,
				daoEntry.UniqueKey,
				daoEntry.StartTime,
				daoEntry.EndTime,
				textDaoEntry.Name,
				textDaoEntry.Description,
				textDaoEntry.Rule);
			return e;
		}
		#endregion
	}
}
