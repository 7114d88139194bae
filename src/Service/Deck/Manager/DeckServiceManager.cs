/*
 * Holds the deck-related services and repositories as properties and creates them all in
 * Initialize. Every property is null until Initialize has run, and the setters are private, so
 * callers must call Initialize first and only read afterwards. Calling it again replaces each
 * instance with a new one.
 */
using Mana.Repository;
using Mana.Repository.MasterData;

namespace Mana.Service.Deck.Manager
{
    /// <summary>
    /// デッキに関連するサービスを管理するクラス。
    /// </summary>
    public class DeckServiceManager
    {
        /// <summary>
        /// カード情報リポジトリ
        /// </summary>
        public CardInfoRepository CardInfoRepository { get; private set; }

        /// <summary>
        /// デッキ情報管理サービス
        /// </summary>
        public DeckService DeckService { get; private set; }

        /// <summary>
        /// アライアンス情報管理サービス
        /// </summary>
        public AllianceService AllianceService { get; private set; }

        /// <summary>
        /// ガーディアン管理サービス
        /// </summary>
        public GuardianService GuardianService { get; private set; }

        /// <summary>
        /// カードの所持情報管理サービス
        /// </summary>
        public CardPossessionService CardPossessionService { get; private set; }

        /// <summary>
        /// デッキレシピ管理サービス
        /// </summary>
        public DeckRecipeService DeckRecipeService { get; private set; }

        /// <summary>
        /// ユーザー情報管理サービス
        /// </summary>
        public UserProfileService UserProfileService { get; private set; }

        /// <summary>
        /// チュートリアルアニメーションリポジトリ
        /// </summary>
        public TutorialBattleAnimationRepository TutorialAnimationRepository { get; private set; }

        /// <summary>
        /// 拡張パック管理リポジトリ
        /// </summary>
        public ExpansionRepository ExpansionRepository { get; private set; }

        /// <summary>
        /// 各種設定値リポジトリ
        /// </summary>
        public VariousRepository VariousRepository { get; private set; }

        /// <summary>
        /// 各サービスを初期化する。
        /// </summary>
        public void Initialize()
        {
            this.DeckService = new DeckService(null);
            this.AllianceService = new AllianceService();
            this.GuardianService = new GuardianService();
            this.CardPossessionService = new CardPossessionService(null);
            this.DeckRecipeService = new DeckRecipeService();
            this.UserProfileService = new UserProfileService();
            // These repositories read from the default master data context; VariousRepository
            // takes no context.
            TutorialAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
            ExpansionRepository = new ExpansionRepository(MasterContextMap.Default);
            VariousRepository = new VariousRepository();

            // Card info is cached first; the property is then set to the repository GetRepository
            // returns rather than to a new instance.
            CardInfoRepository.CacheAll();
            CardInfoRepository = CardInfoRepository.GetRepository();
        }
    }
}
