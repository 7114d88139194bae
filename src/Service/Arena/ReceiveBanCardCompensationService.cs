/*
 * Pays the ban-card compensation within the caller's transaction. It adds a fixed number of arena
 * chips to the player's profile, then marks the compensation as received on the arena challenge.
 */
using Mana.Repository.PlayerData;

namespace Mana.Service.Arena
{
	public class ReceiveBanCardCompensationService
	{
		private readonly UserProfileService _userProfileService;

		private readonly UserArenaChallengeRepository _userArenaChallengeRepository;

		private readonly int _compensationArenaChipNum;

		public ReceiveBanCardCompensationService(UserProfileService userProfileServie, UserArenaChallengeRepository userArenaChallengeRepository, int compensationArenaChipNum)
		{
			this._userProfileService = userProfileServie;
			this._userArenaChallengeRepository = userArenaChallengeRepository;
			this._compensationArenaChipNum = compensationArenaChipNum;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			// Chips are granted before the received mark is written, and both calls share tx.
			this._userProfileService.GiveArenaChip(this._compensationArenaChipNum, tx);
			this._userArenaChallengeRepository.ReceiveBanCardCompensation(tx);
		}
	}
}
