/*
 * Records one chosen card ID on the current arena challenge by passing it, with the caller's
 * transaction, to the challenge repository.
 */
namespace Mana.Service.Arena
{
	public class PickCardService
	{
		private Mana.Repository.PlayerData.UserArenaChallengeRepository _userArenaChallengeRepository;

		private uint _cardId;

		public PickCardService(Mana.Repository.PlayerData.UserArenaChallengeRepository userArenaChallengeRepository, uint cardId)
		{
			this._userArenaChallengeRepository = userArenaChallengeRepository;
			this._cardId = cardId;
		}

		public void Execute(MIDEFEN.Repository.IStorableDaoTransaction tx)
		{
			this._userArenaChallengeRepository.PickCard(this._cardId, tx);
		}
	}
}
