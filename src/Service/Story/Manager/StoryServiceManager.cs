/*
 * Holds the services and master data repositories used by story screens, and creates them together
 * in Initialize. Every property stays null until Initialize runs, and calling Initialize again
 * replaces every instance. The repositories take MasterContextMap.Default where they need a master
 * context.
 */
using UnityEngine;
using UniRx;
using Mana.Model;
using Mana.Repository.MasterData;
using Mana.Service;
using Mana.Service.Gacha;
using Mana.Service.Reward;
using Mana.MasterContext;
using Mana.Repository;
using Mana.Service.Deck;
using Mana.Service.Story.Battle;

namespace Mana.Service.Story.Manager
{
    /// <summary>
    /// StoryServiceの管理者
    /// </summary>
    public class StoryServiceManager
    {
        public StoryServiceManager()
        {
        }

        // ストーリリストサービス
        public StoryListService StoryListService { get; private set; }
        // ストーリ開始サービス
        public BattleStoryStartService StoryStartService { get; private set; }
        // Deck情報
        public DeckService DeckService { get; private set; }
        // Deck情報
        public GuardianService GuardianService { get; private set; }
        // プロフィール
        public UserProfileService ProfileService { get; private set; }
        // 報酬
        public RewardService RewardService { get; private set; }
        // 戦闘背景マスタデータリポジトリ
        public BattleBackgroundRepository BattleBackgroundRepository { get; private set; }
        // チュートリアル用戦闘演出マスタデータリポジトリ
        public TutorialBattleAnimationRepository TutorialAnimationRepository { get; private set; }
        // スキルマスタデータリポジトリ
        public SkillRepository SkillRepository { get; private set; }
        // スキルマスタデータリポジトリ
        public SkillKeywordRepository SkillKeywordRepository { get; private set; }

        // 初期化処理をしたいならばここの処理を使ってください
        public void Initialize()
        {
            StoryListService = new StoryListService();
            StoryStartService = new BattleStoryStartService();
            // DeckService is built with a null argument, as written here.
            DeckService = new DeckService(null);
            GuardianService = new GuardianService();
            ProfileService = new UserProfileService();
            // Receives the ProfileService created on the line above, so both use the same
            // instance. Moving this line above that assignment would pass null or an older
            // instance.
            RewardService = new RewardService(null, ProfileService, null);
            BattleBackgroundRepository = new BattleBackgroundRepository();
            // These three repositories share the default master context.
            // BattleBackgroundRepository above is built without one.
            TutorialAnimationRepository = new TutorialBattleAnimationRepository(MasterContextMap.Default);
            SkillRepository = new SkillRepository(MasterContextMap.Default);
            SkillKeywordRepository = new SkillKeywordRepository(MasterContextMap.Default);
        }
    }
}
