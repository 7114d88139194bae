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
			public UserBattleStatisticsInfo(int rankMatchTotalBattleNum, int rankMatchTotalWinNum)
			{
				RankMatchTotalBattleNum = rankMatchTotalBattleNum;
				RankMatchTotalWinNum = rankMatchTotalWinNum;
			}

			public int RankMatchTotalBattleNum { get; private set; }

			public int RankMatchTotalWinNum { get; private set; }

			public int RankMatchTotalLoseNum { get { return RankMatchTotalBattleNum - RankMatchTotalWinNum; } }
		}

		private UserBattleStatisticsRepository _userBattleStatisticsRepository;

		public UserBattleStatisticsService()
		{
			_userBattleStatisticsRepository = new UserBattleStatisticsRepository();
		}

		public UserBattleStatisticsInfo CreateUserBattleStatisticsInfo()
		{
			var all = _userBattleStatisticsRepository.CreateAll();
			return new UserBattleStatisticsInfo(all.Sum(model => model.BattleNum), all.Sum(model => model.WinNum));
		}
	}
}
