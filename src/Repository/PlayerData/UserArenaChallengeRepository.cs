/*
 * Maps stored arena challenge entries to and from UserArenaChallengeModel, and offers edit
 * operations that change the single arena challenge record in place. Reads go through
 * _CreateByEntry, which unwraps the guarded card and opponent id arrays into plain uint arrays.
 * Store and every edit method write values into the entry and then register it with the caller's
 * transaction. EnterArena writes a fresh record under ID 1. The other edit methods act on the
 * first stored entry, so EnterArena must have run before any of them.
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
	/// UserArenaChallengeのリポジトリ。
	/// </summary>
	public class UserArenaChallengeRepository : PlayerDaoRepositoryBase<UserArenaChallengeData, UserArenaChallengeDataEntry, UserArenaChallengeModel>
	{
		//--------------------------------------------------------------------------------
		// public API
		//--------------------------------------------------------------------------------

		// IDからCreate
		public override UserArenaChallengeModel CreateById(uint id)
		{
			// ID 0 is rejected before any lookup and yields null, the same result as an unknown
			// ID.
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
		public override List<UserArenaChallengeModel> CreateAll()
		{
			// Produces one model per stored entry; empty storage gives an empty list rather than
			// null.
			return this.GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		// エントリからCreate
		private UserArenaChallengeModel _CreateByEntry(UserArenaChallengeDataEntry daoEntry)
		{
			// Card and opponent ids are copied out of their guarded wrappers into new uint arrays,
			// so changing the model's arrays leaves the entry untouched.
			var model = new UserArenaChallengeModel(
				daoEntry.ID,
				daoEntry.IsEntered,
				daoEntry.IsRetired,
				daoEntry.IsReceivedBanCardCompensation,
				daoEntry.WinCount,
				daoEntry.LoseCount,
				daoEntry.GuardianId,
				daoEntry.CardIds.Select(cardId => cardId.Value).ToArray(),
				daoEntry.OpponentUserIds.Select(opponentUserId => opponentUserId.Value).ToArray(),
				daoEntry.EntryDateTime
			);
			return model;
		}

		// Store
		public override void Store(UserArenaChallengeModel model, IStorableDaoTransaction tx)
		{
			// Reuses the entry with the model's ID or inserts one, so Store serves both new and
			// existing records.
			var entry = this.GetEntryOrInsert(model.ID);

			entry.IsEntered.Value = model.IsEntered;
			entry.IsRetired.Value = model.IsRetired;
			entry.IsReceivedBanCardCompensation.Value = model.IsReceivedBanCardCompensation;
			entry.WinCount.Value = model.WinCount;
			entry.LoseCount.Value = model.LoseCount;
			entry.GuardianId.Value = model.GuardianId;
			// Both id lists are replaced wholesale with freshly wrapped arrays, not merged with
			// what the entry already held.
			entry.CardIds = model.CardIds.Select(cardId => new GuardProperty.GuardUint(cardId)).ToArray();
			entry.OpponentUserIds = model.OpponentUserIds.Select(opponentUserId => new GuardProperty.GuardUint(opponentUserId)).ToArray();
			entry.EntryDateTime.Value = model.EntryDateTime;

			tx.Register(entry);
		}

		// 返却できるモデルは常に１個。いない場合はNULLを返却。
		public UserArenaChallengeModel CreateSingleOrDefault()
		{
			// SingleOrDefault gives null when nothing is stored and throws
			// InvalidOperationException if more than one entry exists.
			return this.CreateAll().SingleOrDefault();
		}


		// アリーナに参加
		public void EnterArena(DateTime entryDateTime, IStorableDaoTransaction tx)
		{
			// Always writes ID 1, so entering again overwrites the previous challenge: entered
			// true, retired and compensation false, counts and guardian 0, both lists emptied. The
			// entry time is stored as DateTime.ToString() text, which follows the current culture.
			var model = new UserArenaChallengeModel(1, true, false, false, 0, 0, 0, new uint[]{}, new uint[]{}, entryDateTime.ToString());
			this.Store(model, tx);
		}

		// アリーナをリタイア
		public void RetireArena(IStorableDaoTransaction tx)
		{
			// First() throws InvalidOperationException when no entry exists, which is why
			// EnterArena has to come first.
			var entry = this.GetAllEntries().First();
			entry.IsRetired.Value = true;
			tx.Register(entry);
		}

		// アリーナを終了
		public void FinishArena(IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			entry.IsEntered.Value = false;
			tx.Register(entry);
		}

		// BANカード補填を受け取る
		public void ReceiveBanCardCompensation(IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			entry.IsReceivedBanCardCompensation.Value = true;
			tx.Register(entry);
		}

		// 守護神を選択
		public void PickGuardian(uint guardianId, IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			entry.GuardianId.Value = guardianId;
			tx.Register(entry);
		}

		// カードを選択
		public void PickCard(uint cardId, IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			// The guarded array is copied to a list, extended and written back as a new array; no
			// duplicate check is made, so one card id can appear twice.
			var cardIds = entry.CardIds.ToList();
			cardIds.Add(new GuardProperty.GuardUint(cardId));
			entry.CardIds = cardIds.ToArray();
			tx.Register(entry);
		}

		// 勝敗数更新
		public void UpdateWinOrLoseCount(bool isWin, IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			// Exactly one counter rises per call, e.g. win 2 and lose 1 with isWin false become
			// win 2 and lose 2.
			int winCount = isWin ? entry.WinCount + 1 : entry.WinCount;
			int loseCount = isWin ? entry.LoseCount : entry.LoseCount + 1;
			entry.WinCount.Value = winCount;
			entry.LoseCount.Value = loseCount;
			tx.Register(entry);
		}

		// 対戦相手ユーザーIDを追加
		public void AddOpponentUserId(uint opponentUserId, IStorableDaoTransaction tx)
		{
			var entry = this.GetAllEntries().First();
			// Same copy, append and replace as PickCard; opponents keep their call order and
			// repeats are kept.
			var opponentUserIds = entry.OpponentUserIds.ToList();
			opponentUserIds.Add(new GuardProperty.GuardUint(opponentUserId));
			entry.OpponentUserIds = opponentUserIds.ToArray();
			tx.Register(entry);
		}
	}
}
