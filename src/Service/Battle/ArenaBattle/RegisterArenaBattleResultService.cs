/*
 * Records one arena battle outcome on the current challenge using the caller's transaction. The
 * win or loss count is updated first, then the opponent's user ID is added.
 */
namespace Mana.Service.Battle.ArenaBattle
{
	public class RegisterArenaBattleResultService
	{
		private Mana.Repository.PlayerData.UserArenaChallengeRepository _userArenaChallengeRepository;

		private Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository;

		private bool _isWin;

		private uint _opponentUserId;

		public RegisterArenaBattleResultService(Mana.Repository.PlayerData.UserArenaChallengeRepository userArenaChallengeRepository, Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository userArenaTotalStatisticsRepository, bool isWin, uint opponentUserId)
		{
			this._userArenaChallengeRepository = userArenaChallengeRepository;
			this._userArenaTotalStatisticsRepository = userArenaTotalStatisticsRepository;
			this._isWin = isWin;
			this._opponentUserId = opponentUserId;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			// isWin decides which count changes; the result and the opponent were both fixed when
			// the service was constructed.
			this._userArenaChallengeRepository.UpdateWinOrLoseCount(this._isWin, tx);
			this._userArenaChallengeRepository.AddOpponentUserId(this._opponentUserId, tx);
		}
	}
}
