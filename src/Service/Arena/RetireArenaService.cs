/*
 * Retires the player from the current arena challenge by forwarding the caller's transaction to
 * the challenge repository's RetireArena.
 */
namespace Mana.Service.Arena
{
	public class RetireArenaService
	{
		private Mana.Repository.PlayerData.UserArenaChallengeRepository _userArenaChallengeRepository;

		public RetireArenaService(Mana.Repository.PlayerData.UserArenaChallengeRepository userArenaChallengeRepository)
		{
			this._userArenaChallengeRepository = userArenaChallengeRepository;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			this._userArenaChallengeRepository.RetireArena(tx);
		}
	}
}
