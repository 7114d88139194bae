/*
 * Builds the player's battle record summary from the stored per-guardian statistics records. Each
 * record becomes one guardian entry, and the two totals are sums over all the records. The
 * repository is created once in the constructor and read again on every call. The returned info
 * objects can only be set through their constructors.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Repository.PlayerData;

namespace Mana.Service
{
	/// <summary>
	/// ユーザーの対戦成績をまとめて返す。
	/// </summary>
	public class UserBattleStatisticsService
	{
		/// <summary>
		/// 対戦成績 (守護獣ごとの記録の合計)
		/// </summary>
		public class UserBattleStatisticsInfo
		{
			public UserBattleStatisticsInfo(int rankMatchTotalBattleNum, int rankMatchTotalWinNum, List<UserBattleGuardianStatisticsInfo> guardianStatisticsInfoList)
			{
				RankMatchTotalBattleNum = rankMatchTotalBattleNum;
				RankMatchTotalWinNum = rankMatchTotalWinNum;
				UserBattleGuardianStatisticsInfoList = guardianStatisticsInfoList;
			}

			/// <summary>The record with each guardian the player fought with (the player info window ranks them by wins).</summary>
			public List<UserBattleGuardianStatisticsInfo> UserBattleGuardianStatisticsInfoList { get; private set; }

			public int RankMatchTotalBattleNum { get; private set; }

			public int RankMatchTotalWinNum { get; private set; }
		}

		/// <summary>
		/// 守護獣ごとの対戦成績
		/// </summary>
		public class UserBattleGuardianStatisticsInfo
		{
			public UserBattleGuardianStatisticsInfo(uint guardianId, int battleNum, int winNum)
			{
				GuardianId = guardianId;
				BattleNum = battleNum;
				WinNum = winNum;
			}

			public uint GuardianId { get; private set; }

			public int BattleNum { get; private set; }

			public int WinNum { get; private set; }
		}

		private UserBattleStatisticsRepository _userBattleStatisticsRepository;

		public UserBattleStatisticsService()
		{
			_userBattleStatisticsRepository = new UserBattleStatisticsRepository();
		}

		public UserBattleStatisticsInfo CreateUserBattleStatisticsInfo()
		{
			// all is enumerated three times below: once by Select and once by each Sum.
			var all = _userBattleStatisticsRepository.CreateAll();
			// There is one entry per record, in the order the repository returns them, with no
			// grouping by GuardianID. Two records for one guardian would give two entries.
			var guardians = all.Select(model => new UserBattleGuardianStatisticsInfo(model.GuardianID, model.BattleNum, model.WinNum)).ToList();
			// For example, records of 10 battles / 6 wins and 5 battles / 2 wins give totals of 15
			// and 8. With no records, both totals are 0 and the list is empty.
			return new UserBattleStatisticsInfo(all.Sum(model => model.BattleNum), all.Sum(model => model.WinNum), guardians);
		}
	}
}
