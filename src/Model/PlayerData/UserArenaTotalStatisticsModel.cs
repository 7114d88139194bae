/*
 * Holds a player's lifetime arena totals plus one pick counter per guardian id, all fixed at
 * construction. GetChoiceCount maps a guardian id to its counter through a switch. That switch
 * gives the fifteen ids 101–103, 201–203, 301–303, 401–403 and 501–503 their own counts, and any
 * other id reads as 0.
 */
namespace Mana.Model.PlayerData
{
	// アリーナの通算統計
	public class UserArenaTotalStatisticsModel
	{
		public UserArenaTotalStatisticsModel()
		{
		}

		/// <summary>
		/// After the id and the four totals, the per-guardian counts must come in the order 101,
		/// 102, 103, 201 and so on up to 503. A misplaced argument compiles and attaches a count to
		/// the wrong guardian.
		/// </summary>
		public UserArenaTotalStatisticsModel(uint id, int entryCount, int maxWinCount, int winCount, int loseCount, int guardianChoiceCount101, int guardianChoiceCount102, int guardianChoiceCount103, int guardianChoiceCount201, int guardianChoiceCount202, int guardianChoiceCount203, int guardianChoiceCount301, int guardianChoiceCount302, int guardianChoiceCount303, int guardianChoiceCount401, int guardianChoiceCount402, int guardianChoiceCount403, int guardianChoiceCount501, int guardianChoiceCount502, int guardianChoiceCount503)
		{
			ID = id;
			EntryCount = entryCount;
			MaxWinCount = maxWinCount;
			WinCount = winCount;
			LoseCount = loseCount;
			GuardianChoiceCount101 = guardianChoiceCount101;
			GuardianChoiceCount102 = guardianChoiceCount102;
			GuardianChoiceCount103 = guardianChoiceCount103;
			GuardianChoiceCount201 = guardianChoiceCount201;
			GuardianChoiceCount202 = guardianChoiceCount202;
			GuardianChoiceCount203 = guardianChoiceCount203;
			GuardianChoiceCount301 = guardianChoiceCount301;
			GuardianChoiceCount302 = guardianChoiceCount302;
			GuardianChoiceCount303 = guardianChoiceCount303;
			GuardianChoiceCount401 = guardianChoiceCount401;
			GuardianChoiceCount402 = guardianChoiceCount402;
			GuardianChoiceCount403 = guardianChoiceCount403;
			GuardianChoiceCount501 = guardianChoiceCount501;
			GuardianChoiceCount502 = guardianChoiceCount502;
			GuardianChoiceCount503 = guardianChoiceCount503;
		}

		public uint ID { get; private set; }

		public int EntryCount { get; private set; }

		public int MaxWinCount { get; private set; }

		public int WinCount { get; private set; }

		public int LoseCount { get; private set; }

		/// <summary>
		/// Adding a guardian id needs a property here, a constructor parameter and a case in
		/// GetChoiceCount. Without the case, its count always reads as 0.
		/// </summary>
		public int GuardianChoiceCount101 { get; private set; }

		public int GuardianChoiceCount102 { get; private set; }

		public int GuardianChoiceCount103 { get; private set; }

		public int GuardianChoiceCount201 { get; private set; }

		public int GuardianChoiceCount202 { get; private set; }

		public int GuardianChoiceCount203 { get; private set; }

		public int GuardianChoiceCount301 { get; private set; }

		public int GuardianChoiceCount302 { get; private set; }

		public int GuardianChoiceCount303 { get; private set; }

		public int GuardianChoiceCount401 { get; private set; }

		public int GuardianChoiceCount402 { get; private set; }

		public int GuardianChoiceCount403 { get; private set; }

		public int GuardianChoiceCount501 { get; private set; }

		public int GuardianChoiceCount502 { get; private set; }

		public int GuardianChoiceCount503 { get; private set; }

		/// <summary>
		/// How many times the guardian was picked in arena challenges; 0 for a guardian that has no count.
		/// </summary>
		public int GetChoiceCount(uint guardianId)
		{
			// For example, GetChoiceCount(302) returns GuardianChoiceCount302. An id of 104 or 0
			// falls to the default and returns 0, which looks the same as a guardian that was
			// never picked.
			switch (guardianId)
			{
				case 101: return GuardianChoiceCount101;
				case 102: return GuardianChoiceCount102;
				case 103: return GuardianChoiceCount103;
				case 201: return GuardianChoiceCount201;
				case 202: return GuardianChoiceCount202;
				case 203: return GuardianChoiceCount203;
				case 301: return GuardianChoiceCount301;
				case 302: return GuardianChoiceCount302;
				case 303: return GuardianChoiceCount303;
				case 401: return GuardianChoiceCount401;
				case 402: return GuardianChoiceCount402;
				case 403: return GuardianChoiceCount403;
				case 501: return GuardianChoiceCount501;
				case 502: return GuardianChoiceCount502;
				case 503: return GuardianChoiceCount503;
				default: return 0;
			}
		}
	}
}
