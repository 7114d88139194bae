/*
 * Records the chosen guardian ID on the current arena challenge. The ID is fixed at construction,
 * and Execute forwards it with the caller's transaction.
 */
namespace Mana.Service.Arena
{
	public class PickGuardianService
	{
		private Mana.Repository.PlayerData.UserArenaChallengeRepository _userArenaChallengeRepository;

		private Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository _userArenaTotalStatisticsRepository;

		/// <summary>
		/// This is set once in the constructor, and every Execute call passes this same value.
		/// </summary>
		private uint _guardianId;

		public PickGuardianService(Mana.Repository.PlayerData.UserArenaChallengeRepository userArenaChallengeRepository, Mana.Repository.PlayerData.UserArenaTotalStatisticsRepository userArenaTotalStatisticsRepository, uint guardianId)
		{
			this._userArenaChallengeRepository = userArenaChallengeRepository;
			this._userArenaTotalStatisticsRepository = userArenaTotalStatisticsRepository;
			this._guardianId = guardianId;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			this._userArenaChallengeRepository.PickGuardian(this._guardianId, tx);
		}
	}
}
