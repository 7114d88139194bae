/*
 * Builds rank models by joining each rank master row with the rank text row of the same ID. The
 * master row holds the star base count and the IDs of the next, previous and next-initial ranks.
 * CreateById reads both rows from the given context, and CreateAll calls it once for every master
 * row.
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
	public class RankRepository : MasterDaoRepositoryBase<RankMaster, RankMasterEntry, RankModel>
	{

		private IDefaultMasterContext _masterContext;

		public RankRepository()
		{
		}

		public RankRepository(IDefaultMasterContext masterContext)
		{
			this._masterContext = masterContext;
		}
		public static RankRepository GetRepository()
		{
			// Uses MasterContextMap.Default; the parameterless constructor leaves the context
			// unset, and CreateById and CreateAll both read it.
			return new RankRepository(MasterContextMap.Default);
		}

		public override RankModel CreateById(uint id)
		{
			if (id == 0)
			{
				return null;
			}

			RankMasterEntry daoEntry = this._masterContext.RankMaster.GetEntry(id);
			// The assert reports a missing rank row with its ID. A missing text row is tolerated
			// and handled in _CreateByEntry.
			MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "RankのID:" + id + "がnullです");
			RankTextMasterEntry textDaoEntry = this._masterContext.RankTextMaster.GetEntry(id);
			RankModel e = this._CreateByEntry(daoEntry, textDaoEntry);
			return e;
		}

		public override List<RankModel> CreateAll()
		{
			IList<RankMasterEntry> daoEntryList = this._masterContext.RankMaster.GetAllEntries();

			List<RankModel> entryList = new List<RankModel>();

			for (int i = 0; i < daoEntryList.Count; i++)
			{
				entryList.Add(this.CreateById(daoEntryList[i].ID));
			}
			return entryList;
		}

		#region ModelCreate

		private RankModel _CreateByEntry(RankMasterEntry daoEntry, RankTextMasterEntry textDaoEntry)
		{
			if (textDaoEntry == null)
			{
				textDaoEntry = new RankTextMasterEntry();
				// Only debug builds fill the placeholder's properties other than ID and IDAsString
				// with a message naming the missing ID. Release builds keep the new entry's
				// defaults.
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

			RankModel e = new RankModel(
				daoEntry.ID,
				daoEntry.StarBaseNum,
				daoEntry.NextRankId,
				daoEntry.PreviousRankId,
				daoEntry.NextInitRankId,
				daoEntry.NextInitStarNum,
				textDaoEntry.RankName);
			return e;
		}
		#endregion
	}
}
