/*
 * Closes out the player's arena challenge within one transaction. It reads the current challenge
 * record, writes it to history, calls FinishArena, then passes the same record to
 * UpdateStatistics. The constructor only stores the three repositories, and Execute does all the
 * work.
 */
namespace Mana.Service.Arena
{
	public class FinishArenaService
	{
		private Mana.Repository.PlayerData.UserArenaChallengeRepository _userArenaChallengeRepository;

		private Mana.Repository.PlayerData.UserArenaChallengeHistoryRepository _userArenaChallengeHistoryRepository;

		private Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository;

		public FinishArenaService(Mana.Repository.PlayerData.UserArenaChallengeRepository userArenaChallengeRepository, Mana.Repository.PlayerData.UserArenaChallengeHistoryRepository userArenaChallengeHistoryRepository, Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository userArenaTotalStatisticsRepository)
		{
			this._userArenaChallengeRepository = userArenaChallengeRepository;
			this._userArenaChallengeHistoryRepository = userArenaChallengeHistoryRepository;
			this._userArenaTotalStatisticsRepository = userArenaTotalStatisticsRepository;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			// This is read once, before FinishArena runs, and this same object (not a second read)
			// is what the history and statistics calls receive.
			Mana.Model.PlayerData.UserArenaChallengeModel userArenaChallengeModel = this._userArenaChallengeRepository.CreateSingleOrDefault();
			this._userArenaChallengeHistoryRepository.FixedRecordNumInsertHistory(userArenaChallengeModel, tx);
			this._userArenaChallengeRepository.FinishArena(tx);
			this._userArenaTotalStatisticsRepository.UpdateStatistics(userArenaChallengeModel, tx);
		}
	}
}
