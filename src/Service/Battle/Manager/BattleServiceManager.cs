/*
 * Holds the services and repositories a battle needs, as properties only this class can set.
 * Initialize must run before any property is read, since each one is null until then. Both
 * repositories are built on MasterContextMap.Default.
 */
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.Arena;
using Mana.Service.Battle.Manager;
using Mana.Service.Battle.StoryBattle;
using Mana.Service.Colosseum;
using Mana.Service.Induction;
using Mana.Service.Review;
using Mana.Service.Reward;

namespace Mana.Service.Battle.Manager
{
	public class BattleServiceManager
	{
		public GuardianRepository GuardianRepository { get; private set; }
		public UserProfileService UserProfileService { get; private set; }
		public RewardService RewardService { get; private set; }
		public SkillKeywordRepository SkillKeywordRepository { get; private set; }
		public BattleStoryResultService StoryResultService { get; private set; }
		public ReviewService ReviewService { get; private set; }
		public InductionService InductionService { get; private set; }
		public RankMatchService RankMatchService { get; private set; }
		public EventMatchService EventMatchService { get; private set; }
		public RankingService RankingService { get; private set; }
		public ArenaMatchService ArenaMatchService { get; private set; }

		/// <summary>
		/// Each call replaces every property with a fresh instance, so references taken earlier
		/// keep pointing at the old objects.
		/// </summary>
		public void Initialize()
		{
			this.GuardianRepository = new GuardianRepository(MasterContextMap.Default);
			this.UserProfileService = new UserProfileService();
			// RewardService, RankMatchService and EventMatchService receive null for all of their
			// constructor arguments here.
			this.RewardService = new RewardService(null, null, null);
			this.SkillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
			this.StoryResultService = new BattleStoryResultService();
			this.ReviewService = new ReviewService();
			this.InductionService = new InductionService();
			this.RankMatchService = new RankMatchService(null, null, null);
			this.EventMatchService = new EventMatchService(null, null);
			this.RankingService = new RankingService();
			this.ArenaMatchService = new ArenaMatchService();
		}
	}
}
