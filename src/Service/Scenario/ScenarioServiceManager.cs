/*
 * Holds the services and repositories the scenario scene uses. Every property stays null until
 * Initialize runs, and only Initialize sets them. Each call to Initialize replaces all of them
 * with new instances.
 */
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Induction;
using Mana.Service.Review;
using Mana.Service.Reward;

namespace Mana.Service.Scenario
{
	/// <summary>
	/// シナリオシーンで使うサービスとリポジトリを管理するクラス。
	/// </summary>
	public class ScenarioServiceManager
	{
		public ScenarioAnimationRepository ScenarioAnimationRepository { get; private set; }

		public ScenarioResultService ScenarioResultService { get; private set; }

		public UserProfileService UserProfileService { get; private set; }

		public RewardService RewardService { get; private set; }

		public InductionService InductionService { get; private set; }

		public ReviewService ReviewService { get; private set; }

		public UserCardPossessionRepository UserCardPossessionRepository { get; private set; }

		public UserProfileRepository UserProfileRepository { get; private set; }

		public UserVirtualCurrencyRepository UserVirtualCurrencyRepository { get; private set; }

		public UserItemRepository UserItemRepository { get; private set; }

		/// <summary>
		/// 各サービスを初期化する。RewardService gets this manager's UserProfileService, so the
		/// rewards it gives and the profile read afterwards go through one instance.
		/// </summary>
		public void Initialize()
		{
			// Only the animation repository is given a master context (the default map). The
			// player-data repositories below are built with no arguments.
			ScenarioAnimationRepository = new ScenarioAnimationRepository(MasterContextMap.Default);
			ScenarioResultService = new ScenarioResultService();
			UserProfileService = new UserProfileService();
			// UserProfileService is assigned on the line above this one. If that assignment came
			// after this line, RewardService would receive null instead of the manager's profile
			// service.
			RewardService = new RewardService(null, UserProfileService, null);
			InductionService = new InductionService();
			ReviewService = new ReviewService();
			UserCardPossessionRepository = new UserCardPossessionRepository();
			UserProfileRepository = new UserProfileRepository();
			UserVirtualCurrencyRepository = new UserVirtualCurrencyRepository();
			UserItemRepository = new UserItemRepository();
		}
	}
}
