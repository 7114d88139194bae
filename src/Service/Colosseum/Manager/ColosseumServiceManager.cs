/*
 * Groups the colosseum services and master-data repositories behind one object, so other code can
 * reach them through its properties. The constructor creates nothing, and every property stays
 * null until Initialize runs. Initialize builds fresh instances of all of them, so it must be
 * called before any property is read.
 */
using Mana.Model.Colosseum;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Library;
using Mana.MasterContext;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Deck;
using Mana.TransactionObject;
using MIDEFEN.Repository;

namespace Mana.Service.Colosseum.Manager
{
    /// <summary>
    /// serviceDbManager
    /// </summary>
    public class ColosseumServiceManager
    {
        public ColosseumServiceManager()
        {

        }

        #region service
        /// <summary> イベントマッチサービスを取得 </summary>
        public EventMatchService EventMatchService { get; private set; }
        /// <summary> ランキングサービスを取得 </summary>
        public RankingService RankingService { get; private set; }
        /// <summary> デッキサービスを取得 </summary>
        public DeckService DeckService { get; private set; }
        /// <summary> ランクマッチサービスを取得 </summary>
        public RankMatchService RankMatchService { get; private set; }
        /// <summary> PVP対戦サービスを取得 </summary>
        public PvpCpuService PvpCpuService { get; private set; }
        public UserProfileService UserProfileService { get; private set; }
        #endregion service
#region repository
        public TipsRepository TipsRepository { get; private set; }
        public BattleBackgroundRepository BattleBackgroundRepository { get; private set; }
        public TutorialBattleAnimationRepository TutorialAnimationRepository { get; private set; }
        public InitPlacementRepository InitPlacementRepository { get; private set; }
        public RankMatchRepository RankMatchRepository { get; private set; }
        /// <summary> スキルリポジトリを取得 </summary>
        public SkillRepository SkillRepository { get; private set; }
        public SkillKeywordRepository SkillKeywordRepository { get; private set; }
        #endregion repository

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // EventMatchService is built with no arguments, so it creates its own league and event
            // repositories instead of sharing the ones held here.
            EventMatchService = new EventMatchService();
            RankingService = new RankingService();
            DeckService = new DeckService();
            RankMatchService = new RankMatchService();
            PvpCpuService = new PvpCpuService();
            UserProfileService = new UserProfileService();
            // Some repositories take MasterContextMap.Default and others are built without a
            // context. A second call to Initialize replaces every instance with a new one.
            TipsRepository = new TipsRepository(MasterContextMap.Default);
            BattleBackgroundRepository = new BattleBackgroundRepository();
            TutorialAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
            InitPlacementRepository = new InitPlacementRepository();
            RankMatchRepository = new RankMatchRepository(MasterContextMap.Default);
            SkillRepository = new SkillRepository(MasterContextMap.Default);
            SkillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
        }
    }
}
