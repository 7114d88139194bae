/*
 * Holds one shared instance of each service and repository the main menu uses, so screens reach
 * them through a single object. Every property stays null until Initialize runs. Each call to
 * Initialize replaces all of them with new instances. RankRepository and
 * TutorialBattleAnimationRepository are built with MasterContextMap.Default; the others use
 * parameterless constructors.
 */
using Mana.MasterContext;
using Mana.Service.Banner;
using Mana.Service.Colosseum;
using Mana.Service.Deck;
using Mana.Service.Review;
using Mana.Repository;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.MainMenu.Manager
{
    public class MainMenuServiceManager
    {
        // Service Classes
        public BannerService BannerService {get; private set;}
        public CardPossessionService CardPossessionService {get; private set;}
        public RankMatchService RankMatchService {get; private set;}
        public UserBattleStatisticsService UserBattleStatisticsService {get; private set;}
        public UserProfileService UserProfileService {get; private set;}
        public ReviewService ReviewService {get; private set;}

        // Repository Classes
        public CardInfoRepository CardInfoRepository {get; private set;}
        public RankRepository RankRepository {get; private set;}
        public UserCardPossessionRepository UserCardPossessionRepository {get; private set;}
        public UserItemRepository UserItemRepository {get; private set;}
        public UserTitleRepository UserTitleRepository {get; private set;}
        public UserVirtualCurrencyRepository UserVirtualCurrencyRepository {get; private set;}
		public TutorialBattleAnimationRepository TutorialBattleAnimationRepository {get; private set;}
		public VariousRepository VariousRepository {get; private set;}

        /// <summary>
        /// Must run before any property is read. Calling it again discards the earlier instances,
        /// along with any state they cached.
        /// </summary>
        public void Initialize()
        {
            // Service Classes
            BannerService = new BannerService();
            CardPossessionService = new CardPossessionService();
            UserProfileService = new UserProfileService();
            RankMatchService = new RankMatchService();
            UserBattleStatisticsService = new UserBattleStatisticsService();
            ReviewService = new ReviewService();

            // Repository Classes
            CardInfoRepository = new CardInfoRepository();
            // Rank data comes from the default master context, the same one BannerService uses.
            RankRepository = new RankRepository(MasterContextMap.Default);
            UserTitleRepository = new UserTitleRepository();
            UserVirtualCurrencyRepository = new UserVirtualCurrencyRepository();
            UserCardPossessionRepository = new UserCardPossessionRepository();
            UserItemRepository = new UserItemRepository();
			TutorialBattleAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
			VariousRepository = new VariousRepository();
        }

    }
}
