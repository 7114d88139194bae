/*
 * Reads and writes one float score under a ranking key in the user's ranking-score entry, which
 * FindOrCreateEntry fetches from the data access object under the fixed key "1". Only Update
 * creates that entry when it is missing. Get and Remove treat a missing entry as a score of 0 or
 * as nothing to remove.
 */
using TeldaRel.Transaction;
using Mana.Dao.PlayerData;
using System;

namespace Mana.Model.PlayerData
{
	public class UserRankingScoreModel
	{
		private string _rankingKey;

		public UserRankingScoreModel(string rankingKey)
		{
			_rankingKey = rankingKey;
		}

		/// <summary>
		/// ランキングスコアを設定
		/// </summary>
		/// <param name="score">スコア</param>
		public UserRankingScoreDataEntry Update(float score)
		{
			var entry = FindOrCreateEntry(true);
			double value = (double)score;
			entry.SetScore(_rankingKey, value);
			return entry;
		}

		/// <summary>
		/// ランキングスコアを取得
		/// </summary>
		/// <returns>ランキングスコア</returns>
		public float Get()
		{
			var entry = FindOrCreateEntry(false);

			if (entry == null)
			{
				return 0.0f;
			}

			// .floorにして正数が取れるようにする
			double score = entry.GetScore(_rankingKey);
			// E.g. 12.7 returns 12.0 and −1.5 returns −2.0.
			return (float)Math.Floor(score);
		}

		/// <summary>
		/// スコアを削除
		/// </summary>
		public void Remove()
		{
			var entry = FindOrCreateEntry(false);

			if (entry == null)
			{
				return;
			}

			entry.RemoveScoreData(_rankingKey);
		}

		/// <summary>
		/// ランキングスコアのエントリを取得
		/// </summary>
		/// <returns>ランキングスコアのエントリ</returns>
		private UserRankingScoreDataEntry FindOrCreateEntry(bool createIfNotExists = true)
		{
			var dao = TeldaRel.Transaction.Dao.GetInstance<UserRankingScoreData>();
			var entry = (UserRankingScoreDataEntry)dao.GetEntry("1");

			if (entry == null && createIfNotExists)
			{
				entry = new UserRankingScoreDataEntry();
				dao.InsertEntry(entry, true);
			}

			return entry;
		}

	}
}
