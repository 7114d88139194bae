/*
 * Builds banner lists from master data, keeping only banners whose time window contains the
 * current time and whose display condition still holds. CreateCurrentAll applies the time window
 * first. Each public list method then applies _IsConditionPassed and splits the result by banner
 * type: general banners matching the beginner flag, rank-match reward banners, or arena banners.
 * Mission state is read through the user mission repository, which the constructor builds from
 * MasterContextMap.Default.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Framework.GameComponent;
using Mana.Model;
using Mana.Model.MainMenu;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.MasterContext;

namespace Mana.Service.Banner
{
	public class BannerService
	{
		private BannerRepository _bannerRepository;
		private UserMissionRepository _userMissionRepository;

		public BannerService(BannerRepository bannerRepository = null)
		{
			this._bannerRepository = new BannerRepository(MasterContextMap.Default);
			this._userMissionRepository = UserMissionRepository.GetRepository(MasterContextMap.Default);
		}

		public List<BannerModel> CreateValidBannerList(bool isForBeginner=false)
		{
			// The general list drops only rank-match reward banners, so an arena banner can appear
			// here as well when its IsForBeginner value matches.
			return this.CreateCurrentAll()
                    .Where(_IsConditionPassed)
                    .Where((a) => { return (!_IsRankMatchBanner(a)) && a.IsForBeginner == isForBeginner; })
					.ToList();
		}

		public List<BannerModel> CreateValidBannerListForRankMatchReward()
		{
			return this.CreateCurrentAll()
					.Where(_IsConditionPassed)
                    .Where(_IsRankMatchBanner)
					.ToList();
		}

        public List<BannerModel> CreateValidBannerListForArenaReward()
        {
            return this.CreateCurrentAll()
                    .Where(_IsConditionPassed)
                    .Where(_IsArenaBanner)
                    .ToList();
        }

		private bool _IsConditionPassed(BannerModel bannerModel)
		{
			// Only the UnachievedMission condition is checked; every other condition type passes.
			// A banner stays visible when the user has no record for the mission, and is hidden
			// once that mission is cleared.
			if (bannerModel.ConditionType == BannerConditionType.UnachievedMission)
			{
				UserMissionModel userMissionModel = this._userMissionRepository.GetByMissionId(bannerModel.ConditionId);
				if (userMissionModel != null && userMissionModel.IsClear())
				{
					return false;
				}
			}

			return true;
		}

		private bool _IsRankMatchBanner(BannerModel bannerModel)
		{
			return bannerModel.BannerType == BannerType.RankMatchReward;
		}
        
        private bool _IsArenaBanner(BannerModel bannerModel)
        {
            return bannerModel.BannerType == BannerType.Arena;
        }
        
		public List<BannerModel> CreateCurrentAll()
		{
			var now = TimeManager.Instance.GetCurrentJSTTime();
			var list = this._bannerRepository.CreateAll().Where(b => {
				var started = Mana.Library.DateTimeUtil.ParseDate(b.StartedAt, "yyyy/MM/dd HH:mm:ss");
				var ended = Mana.Library.DateTimeUtil.ParseDate(b.EndedAt, "yyyy/MM/dd HH:mm:ss");
				// The start is inclusive and the end exclusive: with a window of 10:00 to 12:00, a
				// time of 10:00 is kept and a time of 12:00 is dropped.
				return ended > now && now >= started;
			}).ToList();

			return list;
		}
	}
}
