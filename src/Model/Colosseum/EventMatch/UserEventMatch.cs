/*
 * Wraps a user's event match record so point, win, loss and rate counts sit alongside the event's
 * reward tiers.
 */
using Mana.Model.PlayerData;

namespace Mana.Model.Colosseum.EventMatch
{
    using System.Collections.Generic;

    public class UserEventMatch
    {
        private UserEventMatchModel _userEventMatchModel;

        /// <summary>
        /// Sets only the reward list, so the record model stays null and GetModel returns null.
        /// </summary>
        public UserEventMatch(List<EventRankingReward> rewardList)
        {
            RewardList = rewardList;
        }

        public UserEventMatch(UserEventMatchModel userEventMatchModel, List<EventRankingReward> rewardList)
        {
            _userEventMatchModel = userEventMatchModel;
            RewardList = rewardList;
        }

        /// <summary>
        /// Each count is read from the wrapped model on every access rather than copied at
        /// construction.
        /// </summary>
        public uint Point { get { return _userEventMatchModel.Point; } }
        public UserEventMatchModel GetModel() { return _userEventMatchModel; }
        public uint WinNum { get { return _userEventMatchModel.WinNum; } }
        public uint LoseNum { get { return _userEventMatchModel.LoseNum; } }
        public uint Rate { get { return _userEventMatchModel.Rate; } }

        public List<EventRankingReward> RewardList { get; private set; }
    }
}
