/*
 * Maps per-guardian battle statistics entries, holding a guardian id, battle count and win count,
 * to UserBattleStatisticsModel and back. Several records can exist, and CreateByGuardianId finds
 * one by its guardian id rather than by record ID. Store upserts by the model's ID and registers
 * the entry with the transaction.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Repository.PlayerData
{
	/// <summary>
	/// UserBattleStatisticsのリポジトリ。
	/// </summary>
	public class UserBattleStatisticsRepository : PlayerDaoRepositoryBase<UserBattleStatisticsData, UserBattleStatisticsDataEntry, UserBattleStatisticsModel>
	{
		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserBattleStatisticsModel CreateById(uint id)
		{
			// ID 0 short-circuits to null without touching storage.
			if (id == 0) {
				return null;
			}

			var daoEntry = this.GetEntry(id);
			if (daoEntry == null) {
				return null;
			}

			return _CreateByEntry(daoEntry);
		}

		// すべてCreate
		public override List<UserBattleStatisticsModel> CreateAll()
		{
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserBattleStatisticsModel _CreateByEntry(UserBattleStatisticsDataEntry daoEntry)
		{
			var model = new UserBattleStatisticsModel(
				daoEntry.ID,
				daoEntry.GuardianID,
				daoEntry.BattleNum,
				daoEntry.WinNum
			);
			return model;
		}

		// Store
		public override void Store(UserBattleStatisticsModel model, IStorableDaoTransaction tx)
		{
			// Inserts when the ID is new, otherwise overwrites guardian, battle and win counts.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.GuardianID = model.GuardianID;
			entry.BattleNum = model.BattleNum;
			entry.WinNum = model.WinNum;

			tx.Register(entry);
		}

		// 守護神IDでユーザーバトル統計Modelを生成
		public UserBattleStatisticsModel CreateByGuardianId(uint guardianId)
		{
			// Takes the first entry whose GuardianID matches. If two entries share a guardian, the
			// later one is never returned, and null is returned when none matches.
			var entry = GetFirstMatchedEntry((entry_) => entry_.GuardianID == guardianId);
			if (entry != null) {
				return _CreateByEntry(entry);
			}
			return null;
		}
	}
}
