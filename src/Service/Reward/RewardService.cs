using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.PlayerData;
using Mana.Service.Deck;

namespace Mana.Service.Reward
{
	/// <summary>
	/// 報酬をユーザーデータに付与する。
	/// Each reward goes to the store its type names; gems come from the server with the prize itself, and world
	/// and description rewards only inform, so those store nothing here.
	/// </summary>
	public class RewardService
	{
		private CardPossessionService _cardPossessionService;
		private UserProfileService _userProfileService;
		private UserTitleRepository _userTitleRepository;
		private UserUsableGuardianRepository _userUsableGuardianRepository;

		/// <summary>
		/// A null argument is replaced by a new instance.
		/// </summary>
		public RewardService(CardPossessionService cardPossessionService = null, UserProfileService userProfileService = null, UserTitleRepository userTitleRepository = null)
		{
			_cardPossessionService = cardPossessionService ?? new CardPossessionService();
			_userProfileService = userProfileService ?? new UserProfileService();
			_userTitleRepository = userTitleRepository ?? new UserTitleRepository();
			_userUsableGuardianRepository = new UserUsableGuardianRepository();
		}

		/// <summary>
		/// 報酬の中で、まだ所持していないカードのID (重複なし)
		/// Call before GiveRewardList: afterwards the cards are owned.
		/// </summary>
		public List<uint> GetNewCardIdList(List<RewardModel> rewardList)
		{
			var possession = _cardPossessionService.CreateUserCardPossession();
			return rewardList
				.Where(reward => reward.Type == RewardType.Card && possession.IsNew(reward.RewardId))
				.Select(reward => reward.RewardId)
				.Distinct()
				.ToList();
		}

		/// <summary>
		/// 報酬を付与する
		/// </summary>
		public void GiveRewardList(List<RewardModel> rewardList, IStorableDaoTransaction tx)
		{
			foreach (var reward in rewardList)
			{
				GiveReward(reward, tx);
			}
		}

		public void GiveReward(RewardModel reward, IStorableDaoTransaction tx)
		{
			switch (reward.Type)
			{
				case RewardType.Dust:
					_userProfileService.GiveDust(reward.RewardNum, tx);
					break;
				case RewardType.Coin:
					_userProfileService.GiveCoin(reward.RewardNum, tx);
					break;
				case RewardType.ArenaChip:
					_userProfileService.GiveArenaChip(reward.RewardNum, tx);
					break;
				case RewardType.Ticket:
					_userProfileService.GiveGachaTicket(reward.RewardId, reward.RewardNum, tx);
					break;
				case RewardType.Card:
					_cardPossessionService.GiveCard(reward.RewardId, reward.RewardNum, tx);
					break;
				case RewardType.Title:
					if (!_userTitleRepository.HasByTitleId(reward.RewardId))
					{
						_userTitleRepository.GiveByTitleId(reward.RewardId, tx);
					}
					break;
				case RewardType.Guardian:
					if (_userUsableGuardianRepository.CreateByGuardianId(reward.RewardId) == null)
					{
						_userUsableGuardianRepository.Store(new UserUsableGuardianModel(0, reward.RewardId, true), tx);
					}
					break;
				default:
					break;
			}
		}
	}
}
