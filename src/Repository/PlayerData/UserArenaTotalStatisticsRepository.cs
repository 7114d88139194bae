/*
 * Keeps cumulative arena statistics in one record: entry count, total wins and losses, best win
 * count, and a choice counter per guardian id. UpdateStatistics folds a finished
 * UserArenaChallengeModel into the record at _DEFAULT_ID, inserting it on first use.
 * _AddGuardianChoiceCount then raises the one counter that matches the challenge's guardian.
 * CreateSingle reads the record, or returns a default-constructed model when none is stored, so
 * callers always get a model. Store and the mapper copy every counter field one to one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.PlayerData;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;

namespace Mana.Repository.PlayerData
{
	/// <summary>
	/// UserArenaTotalStatisticsのリポジトリ。
	/// </summary>
	public class UserArenaTotalStatisticsRepository : PlayerDaoRepositoryBase<UserArenaTotalStatisticsData, UserArenaTotalStatisticsDataEntry, UserArenaTotalStatisticsModel>
	{
		/// <summary>
		/// Record ID that UpdateStatistics reads and writes.
		/// </summary>
		private const uint _DEFAULT_ID = 1u;


		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserArenaTotalStatisticsModel CreateById(uint id)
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
		public override List<UserArenaTotalStatisticsModel> CreateAll()
		{
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserArenaTotalStatisticsModel _CreateByEntry(UserArenaTotalStatisticsDataEntry daoEntry)
		{
			var model = new UserArenaTotalStatisticsModel(
				daoEntry.ID,
				daoEntry.EntryCount,
				daoEntry.MaxWinCount,
				daoEntry.WinCount,
				daoEntry.LoseCount,
				daoEntry.GuardianChoiceCount101,
				daoEntry.GuardianChoiceCount102,
				daoEntry.GuardianChoiceCount103,
				daoEntry.GuardianChoiceCount201,
				daoEntry.GuardianChoiceCount202,
				daoEntry.GuardianChoiceCount203,
				daoEntry.GuardianChoiceCount301,
				daoEntry.GuardianChoiceCount302,
				daoEntry.GuardianChoiceCount303,
				daoEntry.GuardianChoiceCount401,
				daoEntry.GuardianChoiceCount402,
				daoEntry.GuardianChoiceCount403,
				daoEntry.GuardianChoiceCount501,
				daoEntry.GuardianChoiceCount502,
				daoEntry.GuardianChoiceCount503
			);
			return model;
		}

		// Store
		public override void Store(UserArenaTotalStatisticsModel model, IStorableDaoTransaction tx)
		{
			// Upserts by the model's ID, which need not be _DEFAULT_ID.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.EntryCount.Value = model.EntryCount;
			entry.MaxWinCount.Value = model.MaxWinCount;
			entry.WinCount.Value = model.WinCount;
			entry.LoseCount.Value = model.LoseCount;
			entry.GuardianChoiceCount101.Value = model.GuardianChoiceCount101;
			entry.GuardianChoiceCount102.Value = model.GuardianChoiceCount102;
			entry.GuardianChoiceCount103.Value = model.GuardianChoiceCount103;
			entry.GuardianChoiceCount201.Value = model.GuardianChoiceCount201;
			entry.GuardianChoiceCount202.Value = model.GuardianChoiceCount202;
			entry.GuardianChoiceCount203.Value = model.GuardianChoiceCount203;
			entry.GuardianChoiceCount301.Value = model.GuardianChoiceCount301;
			entry.GuardianChoiceCount302.Value = model.GuardianChoiceCount302;
			entry.GuardianChoiceCount303.Value = model.GuardianChoiceCount303;
			entry.GuardianChoiceCount401.Value = model.GuardianChoiceCount401;
			entry.GuardianChoiceCount402.Value = model.GuardianChoiceCount402;
			entry.GuardianChoiceCount403.Value = model.GuardianChoiceCount403;
			entry.GuardianChoiceCount501.Value = model.GuardianChoiceCount501;
			entry.GuardianChoiceCount502.Value = model.GuardianChoiceCount502;
			entry.GuardianChoiceCount503.Value = model.GuardianChoiceCount503;

			tx.Register(entry);
		}

		// 返却できるモデルは常に１個。いない場合は生成して返却。
		public UserArenaTotalStatisticsModel CreateSingle()
		{
			// Throws InvalidOperationException if more than one entry is stored.
			var model = this.CreateAll().SingleOrDefault();
			if (model == null) { // 存在しなければ
				// The default model is not stored here; nothing is inserted until UpdateStatistics
				// or Store runs.
				model = new UserArenaTotalStatisticsModel();
			}
			return model;
		}

		// ユーザーアリーナチャレンジモデルを元に統計データを更新
		public void UpdateStatistics(UserArenaChallengeModel userArenaChallengeModel, IStorableDaoTransaction tx)
		{
			// The first update creates the record at ID 1. Each call counts one more entry, so
			// passing the same challenge twice counts it twice.
			var entry = this.GetEntryOrInsert(_DEFAULT_ID);

			// 参加回数
			entry.EntryCount.Value = entry.EntryCount + 1;

			// 勝敗数
			entry.WinCount.Value = entry.WinCount + userArenaChallengeModel.WinCount;
			// A challenge's wins and losses are added to the totals, e.g. totals of 10 wins and 4
			// losses plus a challenge of 3 and 2 give 13 and 6.
			entry.LoseCount.Value = entry.LoseCount + userArenaChallengeModel.LoseCount;

			// 最高連勝数
			entry.MaxWinCount.Value = Math.Max(userArenaChallengeModel.WinCount, entry.MaxWinCount);

			// 守護神選択数
			this._AddGuardianChoiceCount(userArenaChallengeModel.GuardianId, entry, tx);

			tx.Register(entry);
		}

		// 守護神IDに応じて選択数を加算処理
		private void _AddGuardianChoiceCount(uint guardianId, UserArenaTotalStatisticsDataEntry entry, IStorableDaoTransaction tx)
		{
			// Only the fifteen listed ids have counters. Any other guardian id, including 0, the
			// value EnterArena starts with, matches no case and changes nothing.
			switch (guardianId) {
			case 101: entry.GuardianChoiceCount101.Value = entry.GuardianChoiceCount101 + 1; break;
			case 102: entry.GuardianChoiceCount102.Value = entry.GuardianChoiceCount102 + 1; break;
			case 103: entry.GuardianChoiceCount103.Value = entry.GuardianChoiceCount103 + 1; break;
			case 201: entry.GuardianChoiceCount201.Value = entry.GuardianChoiceCount201 + 1; break;
			case 202: entry.GuardianChoiceCount202.Value = entry.GuardianChoiceCount202 + 1; break;
			case 203: entry.GuardianChoiceCount203.Value = entry.GuardianChoiceCount203 + 1; break;
			case 301: entry.GuardianChoiceCount301.Value = entry.GuardianChoiceCount301 + 1; break;
			case 302: entry.GuardianChoiceCount302.Value = entry.GuardianChoiceCount302 + 1; break;
			case 303: entry.GuardianChoiceCount303.Value = entry.GuardianChoiceCount303 + 1; break;
			case 401: entry.GuardianChoiceCount401.Value = entry.GuardianChoiceCount401 + 1; break;
			case 402: entry.GuardianChoiceCount402.Value = entry.GuardianChoiceCount402 + 1; break;
			case 403: entry.GuardianChoiceCount403.Value = entry.GuardianChoiceCount403 + 1; break;
			case 501: entry.GuardianChoiceCount501.Value = entry.GuardianChoiceCount501 + 1; break;
			case 502: entry.GuardianChoiceCount502.Value = entry.GuardianChoiceCount502 + 1; break;
			case 503: entry.GuardianChoiceCount503.Value = entry.GuardianChoiceCount503 + 1; break;
			}
		}
	}
}
