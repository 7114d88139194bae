/*
 * Maps the player's profile entry to UserProfileModel and back, and changes currency counts and
 * the tutorial flag directly on the stored entry. The Give, Remove and TutorialClear helpers act
 * on the first entry from GetAllEntries, and First throws if there is none. CreateSingleOrDefault
 * returns null in that case. Every write only registers the changed entry with the caller's
 * transaction.
 */
using System;
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Mana.Dao.PlayerData;
using Mana.Model;
using Mana.Model.PlayerData;

namespace Mana.Repository.PlayerData
{
	public class UserProfileRepository : PlayerDaoRepositoryBase<UserProfileData, UserProfileDataEntry, UserProfileModel>
	{
	    /// <summary>
	    /// ID 0 and IDs with no stored entry both return null.
	    /// </summary>
	    public override UserProfileModel CreateById(uint id)
	    {
	        if (id == 0)
	        {
	            return null;
	        }
	        var daoEntry = GetEntry(id);
	        if (daoEntry == null)
	        {
	            return null;
	        }

	        return _CreateByEntry(daoEntry);
		}

	    public override List<UserProfileModel> CreateAll()
		{
			return GetAllEntries().Select(entry => _CreateByEntry(entry)).ToList();
		}

		private UserProfileModel _CreateByEntry(UserProfileDataEntry daoEntry)
		{
			var modelEntry = new UserProfileModel(
				id: daoEntry.ID,
				userName: daoEntry.UserName,
				titleID: daoEntry.TitleID,
                sakashoUserId: daoEntry.SakashoUserId,
                coinNum: daoEntry.CoinNum,
                dustNum: daoEntry.DustNum,
                arenaChipNum: daoEntry.ArenaChipNum,
                reviewStoryConditionFlg: daoEntry.ReviewStoryConditionFlg,
				reviewCardConditionFlg: daoEntry.ReviewCardConditionFlg,
				reviewRankupConditionFlg: daoEntry.ReviewRankupConditionFlg,
				storyInductionId: daoEntry.StoryInductionId,
				rankMatchResultInductionId: daoEntry.RankMatchResultInductionId,
				registeredDateTime: daoEntry.RegisteredDateTime,
				lastFreeGachaExecutedDateTime: daoEntry.LastFreeGachaExecutedDateTime,
				lastBattleDateTime: daoEntry.LastBattleDateTime,
				tutorialCleared: daoEntry.TutorialCleared
			);
			return modelEntry;
		}

		/// <summary>
		/// Inserts an entry when none has the model's ID. Most values go through a .Value property
		/// on the entry field, while the three review flags and TutorialCleared are assigned
		/// directly.
		/// </summary>
		public override void Store(UserProfileModel model, IStorableDaoTransaction tx)
		{
			var entry = GetEntryOrInsert(model.ID, true);
			entry.UserName.Value = model.UserName;
			entry.TitleID.Value = model.TitleID;
            entry.SakashoUserId.Value = model.SakashoUserId;
            entry.CoinNum.Value = model.CoinNum;
            entry.DustNum.Value = model.DustNum;
            entry.ArenaChipNum.Value = model.ArenaChipNum;
            entry.ReviewStoryConditionFlg = model.ReviewStoryConditionFlg;
            entry.ReviewCardConditionFlg = model.ReviewCardConditionFlg;
            entry.ReviewRankupConditionFlg = model.ReviewRankupConditionFlg;
			entry.StoryInductionId.Value = model.StoryInductionId;
			entry.RankMatchResultInductionId.Value = model.RankMatchResultInductionId;
            entry.RegisteredDateTime.Value = model.RegisteredDateTime;
            entry.LastFreeGachaExecutedDateTime.Value = model.LastFreeGachaExecutedDateTime;
            entry.LastBattleDateTime.Value = model.LastBattleDateTime;
            entry.TutorialCleared = model.TutorialCleared;
            tx.Register(entry);
		}

		/// <summary>
		/// ユーザープロフィールモデルにアクセスするには
		/// このメソッドを使うようにしてください.
		/// DBのモデル表現の方法が変わってもこのメソッドだけ
		/// 修正すれば対応できるようになります.
		/// </summary>
		public UserProfileModel CreateSingleOrDefault()
		{
			var models = CreateAll();
			// SingleOrDefault returns null when there are no profile entries and throws when there
			// is more than one.
			return CreateAll().SingleOrDefault();
		}

        /// <summary>
        /// マナの欠片を得る(負の数値を渡せば消費できる)
        /// </summary>
        public void GiveDust(int dustNum, IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // The sum is clamped to at least 0 and at most Config.MAX_DUST_NUM, so overspending
            // stores 0 rather than failing; for example, holding 30 and passing -50 stores 0.
            goToEntry.DustNum.Value = Mathf.Min(Mathf.Max(goToEntry.DustNum + dustNum, 0), Config.MAX_DUST_NUM);
            tx.Register(goToEntry);
        }

        /// <summary>
        /// ゴールドを得る(負の数値を渡せば消費できる)
        /// </summary>
        public void GiveCoin(int coinNum, IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // Clamped like GiveDust: 0 below and the Config constant named on this line above, so
            // a spend larger than the balance leaves 0.
            goToEntry.CoinNum.Value = Mathf.Min(Mathf.Max(goToEntry.CoinNum + coinNum, 0), Config.MAX_DUST_NUM);
            tx.Register(goToEntry);
        }

        public void GiveArenaChip(int arenaChipNum, IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // Clamped to between 0 and Config.MAX_ARENA_CHIP_NUM; for example, holding 5 and
            // adding 10 with a limit of 12 would store 12.
            goToEntry.ArenaChipNum.Value = Mathf.Min(Mathf.Max(goToEntry.ArenaChipNum + arenaChipNum, 0), Config.MAX_ARENA_CHIP_NUM);
            tx.Register(goToEntry);
        }

        /// <summary>
        /// マナの欠片を消費する
        /// </summary>
        public void RemoveDust(int dustNum, IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // Unlike GiveDust, which clamps, this throws when the balance is short, before
            // anything is changed or registered. Spending exactly the balance is allowed and
            // leaves 0.
            if(goToEntry.DustNum < dustNum)
            {
                throw new Exception(String.Format("マナの欠片が足りません。所持数:{0}, 使用数:{1}", goToEntry.DustNum, dustNum));
            }
            goToEntry.DustNum.Value -= dustNum;
            tx.Register(goToEntry);
        }

        public void RemoveArenaChip(int arenaChipNum, IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // Same check as RemoveDust: a short balance throws before any change is made.
            if (goToEntry.ArenaChipNum < arenaChipNum)
            {
                throw new Exception(String.Format("アリーナチップが足りません。所持数:{0}, 使用数:{1}", goToEntry.ArenaChipNum, arenaChipNum));
            }
            goToEntry.ArenaChipNum.Value -= arenaChipNum;
            tx.Register(goToEntry);
        }

        /// <summary>
        /// チュートリアルクリアを記録する
        /// </summary>
        public void TutorialClear(IStorableDaoTransaction tx)
        {
            var goToEntry = GetAllEntries().First();
            // Only sets the flag, so calling this again simply registers the entry once more.
            goToEntry.TutorialCleared = true;
            tx.Register(goToEntry);
        }
    }
}
