using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Achievement;
using Mana.Framework.GameComponent;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.PlayerData;
using Mana.Service.Reward;
using MIDEFEN.Repository;

namespace Mana.Service.Mission
{
	/// <summary>
	/// Receives the rewards of cleared missions in one transaction: each mission is marked received and stored,
	/// its rewards go to the player's data (cards, dust, coins, arena chips, tickets, titles, guardians through
	/// RewardService), and gem rewards are claimed as achievement prizes on the server with the commit
	/// (AchievementManager registers their keys in the transaction). Execute answers the cards among the rewards
	/// that the player did not hold before.
	/// </summary>
	public class UserMissionReceiveRewardService
	{
		private readonly List<UserMissionModel> _userMissionModelList;
		private readonly RewardService _rewardService;
		private readonly UserMissionRepository _userMissionRepository;

		public UserMissionReceiveRewardService(List<UserMissionModel> userMissionModelList)
		{
			_userMissionModelList = userMissionModelList;
			_rewardService = new RewardService();
			_userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
		}

		public List<uint> Execute(IStorableClaimAchievementTransaction tx)
		{
			var rewardList = _userMissionModelList.SelectMany(mission => mission.CreateRewardList()).ToList();
			var newCardIdList = _rewardService.GetNewCardIdList(rewardList);

			var gemRewardIds = rewardList.Where(reward => reward.Type == RewardType.Gem).Select(reward => reward.RewardId).ToArray();
			if (gemRewardIds.Length > 0)
			{
				GameSingleton<AchievementManager>.Instance.GiveGemReward(gemRewardIds, tx);
			}
			_rewardService.GiveRewardList(rewardList.Where(reward => reward.Type != RewardType.Gem).ToList(), tx);

			foreach (var mission in _userMissionModelList)
			{
				mission.ReceiveReward();
				_userMissionRepository.Store(mission, tx);
			}
			return newCardIdList;
		}
	}
}
