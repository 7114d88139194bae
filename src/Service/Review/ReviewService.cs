using System.Linq;
using MIDEFEN.Repository;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Review
{
	/// <summary>
	/// ストアレビュー誘導の条件を判定し、満たした条件のフラグをプロフィールに保存する。
	/// The main menu later asks for a review once for each flag set (story, gacha card, rank up).
	/// Nothing is flagged while VariousMaster's DENIED_REVIEW_INDUCTION is set.
	/// </summary>
	public partial class ReviewService
	{
		private UserProfileRepository _userProfileRepository;
		private VariousRepository _variousRepository;

		public ReviewService()
		{
			_userProfileRepository = new UserProfileRepository();
			_variousRepository = new VariousRepository();
		}

		/// <summary>
		/// ストアのURL (VariousMaster の REVIEW_STORE_URL)
		/// </summary>
		public string GetStoreUrl()
		{
			return _variousRepository.Value("REVIEW_STORE_URL");
		}

		/// <summary>
		/// ワールドを初めてクリアした時に呼ぶ。ストーリー条件のフラグを立てる。
		/// </summary>
		public void CheckAndSaveStoryReviewTrigger(StoryWorldModel worldModel, IStorableDaoTransaction tx)
		{
			if (worldModel == null)
			{
				return;
			}
			_SaveFlag(profile => profile.ReviewStoryConditionFlg, profile => profile.SetReviewStoryConditionFlg(true), tx);
		}

		/// <summary>
		/// ランクがVariousMasterのREVIEW_RANKUP_RANK_ID_THRESHOLDに届いた時にランクアップ条件のフラグを立てる。
		/// </summary>
		public void CheckAndSaveRankupReviewTrigger(UserRankMatchModel userRankMatchModel, IStorableDaoTransaction tx)
		{
			var threshold = _variousRepository.UintValue("REVIEW_RANKUP_RANK_ID_THRESHOLD");
			if (userRankMatchModel == null || userRankMatchModel.Rank < threshold)
			{
				return;
			}
			_SaveFlag(profile => profile.ReviewRankupConditionFlg, profile => profile.SetReviewRankupConditionFlg(true), tx);
		}

		internal void _SaveFlag(System.Func<UserProfileModel, bool> isSet, System.Action<UserProfileModel> set, IStorableDaoTransaction tx)
		{
			if (!_variousRepository.IsReviewInductionActive())
			{
				return;
			}
			var profile = _userProfileRepository.CreateSingleOrDefault();
			if (profile == null || isSet(profile))
			{
				return;
			}
			set(profile);
			_userProfileRepository.Store(profile, tx);
		}
	}
}
