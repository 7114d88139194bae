/*
 * Gathers the game's master data tables into one read-only context that extends IMasterContext.
 * Plain tables are exposed as IImmutableDaoAccessor with the master type, its entry type and a
 * third type argument. Text tables instead use dedicated accessor interfaces from this namespace.
 * Each of those is an IFlatBuffersAccessor with a uint third argument that adds BuildAllIndex,
 * returning an observable Unit. Every property is get-only, so callers reach the tables but cannot
 * replace them through this interface. Properties appear in alphabetical order by name, so a
 * table's text accessor usually follows it directly, as AllianceTextMaster follows AllianceMaster.
 */
namespace Mana.MasterContext
{
    using MIDEFEN.Repository;
    using TeldaRel.Transaction;
    using Mana.Dao.MasterData;

    public interface IDefaultMasterContext : IMasterContext
    {
        IImmutableDaoAccessor<AllianceMaster, AllianceMasterEntry, uint> AllianceMaster { get; }

        /// <summary>
        /// Typed as its own accessor interface, not IImmutableDaoAccessor, so BuildAllIndex can be
        /// reached from this property.
        /// </summary>
        IAllianceTextMasterAccessor AllianceTextMaster { get; }

        /// <summary>
        /// The Arena tables, from ArenaCpuDeckMaster to ArenaVariousMaster, have no text accessor
        /// in this context.
        /// </summary>
        IImmutableDaoAccessor<ArenaCpuDeckMaster, ArenaCpuDeckMasterEntry, uint> ArenaCpuDeckMaster { get; }

        IImmutableDaoAccessor<ArenaPickCardRarityWeightMaster, ArenaPickCardRarityWeightMasterEntry, uint> ArenaPickCardRarityWeightMaster { get; }

        IImmutableDaoAccessor<ArenaPickCardWeightMaster, ArenaPickCardWeightMasterEntry, uint> ArenaPickCardWeightMaster { get; }

        IImmutableDaoAccessor<ArenaPickGuardianWeightMaster, ArenaPickGuardianWeightMasterEntry, uint> ArenaPickGuardianWeightMaster { get; }

        IImmutableDaoAccessor<ArenaRewardMaster, ArenaRewardMasterEntry, uint> ArenaRewardMaster { get; }

        IImmutableDaoAccessor<ArenaVariousMaster, ArenaVariousMasterEntry, uint> ArenaVariousMaster { get; }

        /// <summary>
        /// Unlike most tables here, the third type argument is GuardProperty.GuardUint, not uint,
        /// while BannerTextMaster below keeps uint.
        /// </summary>
        IImmutableDaoAccessor<BannerMaster, BannerMasterEntry, GuardProperty.GuardUint> BannerMaster { get; }

        IBannerTextMasterAccessor BannerTextMaster { get; }

        IImmutableDaoAccessor<BattleBackgroundMaster, BattleBackgroundMasterEntry, uint> BattleBackgroundMaster { get; }

        /// <summary>
        /// CardMaster also uses GuardProperty.GuardUint, yet CardStatusMaster and CardTribeMaster
        /// after it use uint.
        /// </summary>
        IImmutableDaoAccessor<CardMaster, CardMasterEntry, GuardProperty.GuardUint> CardMaster { get; }

        IImmutableDaoAccessor<CardStatusMaster, CardStatusMasterEntry, uint> CardStatusMaster { get; }

        ICardStatusTextMasterAccessor CardStatusTextMaster { get; }

        /// <summary>
        /// Alphabetical order puts CardStatusMaster and CardStatusTextMaster between CardMaster and
        /// its text accessor, so the two are not adjacent; the same happens to RankMatchTextMaster,
        /// RankTextMaster and SkillTextMaster.
        /// </summary>
        ICardTextMasterAccessor CardTextMaster { get; }

        IImmutableDaoAccessor<CardTribeMaster, CardTribeMasterEntry, uint> CardTribeMaster { get; }

        ICardTribeTextMasterAccessor CardTribeTextMaster { get; }

        /// <summary>
        /// The Cpu tables have no text accessors here.
        /// </summary>
        IImmutableDaoAccessor<CpuBattleMaster, CpuBattleMasterEntry, uint> CpuBattleMaster { get; }

        IImmutableDaoAccessor<CpuFeatureMaster, CpuFeatureMasterEntry, uint> CpuFeatureMaster { get; }

        IImmutableDaoAccessor<CpuManualAIMaster, CpuManualAIMasterEntry, uint> CpuManualAIMaster { get; }

        IImmutableDaoAccessor<CurrencyMaster, CurrencyMasterEntry, uint> CurrencyMaster { get; }

        IImmutableDaoAccessor<DeckRecipeLabelMaster, DeckRecipeLabelMasterEntry, uint> DeckRecipeLabelMaster { get; }

        IDeckRecipeLabelTextMasterAccessor DeckRecipeLabelTextMaster { get; }

        IImmutableDaoAccessor<DeckRecipeMaster, DeckRecipeMasterEntry, uint> DeckRecipeMaster { get; }

        IDeckRecipeTextMasterAccessor DeckRecipeTextMaster { get; }

        IImmutableDaoAccessor<EventLeagueMaster, EventLeagueMasterEntry, uint> EventLeagueMaster { get; }

        IEventLeagueTextMasterAccessor EventLeagueTextMaster { get; }

        IImmutableDaoAccessor<EventMatchMaster, EventMatchMasterEntry, uint> EventMatchMaster { get; }

        IEventMatchTextMasterAccessor EventMatchTextMaster { get; }

        /// <summary>
        /// EventRewardMaster uses GuardProperty.GuardUint, while the event league and event match
        /// tables beside it use uint.
        /// </summary>
        IImmutableDaoAccessor<EventRewardMaster, EventRewardMasterEntry, GuardProperty.GuardUint> EventRewardMaster { get; }

        IImmutableDaoAccessor<ExpansionMaster, ExpansionMasterEntry, uint> ExpansionMaster { get; }

        IExpansionTextMasterAccessor ExpansionTextMaster { get; }

        /// <summary>
        /// Of the three Gacha tables, only GachaHallMaster has a text accessor.
        /// </summary>
        IImmutableDaoAccessor<GachaAnimationLotMaster, GachaAnimationLotMasterEntry, uint> GachaAnimationLotMaster { get; }

        IImmutableDaoAccessor<GachaFeatureCardMaster, GachaFeatureCardMasterEntry, uint> GachaFeatureCardMaster { get; }

        IImmutableDaoAccessor<GachaHallMaster, GachaHallMasterEntry, uint> GachaHallMaster { get; }

        IGachaHallTextMasterAccessor GachaHallTextMaster { get; }

        IImmutableDaoAccessor<GuardianMaster, GuardianMasterEntry, uint> GuardianMaster { get; }

        IGuardianTextMasterAccessor GuardianTextMaster { get; }

        IImmutableDaoAccessor<InductionModalMaster, InductionModalMasterEntry, uint> InductionModalMaster { get; }

        IInductionModalTextMasterAccessor InductionModalTextMaster { get; }

        IImmutableDaoAccessor<InitCardPossessionMaster, InitCardPossessionMasterEntry, uint> InitCardPossessionMaster { get; }

        IImmutableDaoAccessor<InitDeckMaster, InitDeckMasterEntry, uint> InitDeckMaster { get; }

        /// <summary>
        /// InitDeckTextMaster is the only text accessor among the Init tables.
        /// </summary>
        IInitDeckTextMasterAccessor InitDeckTextMaster { get; }

        IImmutableDaoAccessor<InitMissionMaster, InitMissionMasterEntry, uint> InitMissionMaster { get; }

        IImmutableDaoAccessor<InitPlacementMaster, InitPlacementMasterEntry, uint> InitPlacementMaster { get; }

        IImmutableDaoAccessor<InitTitleMaster, InitTitleMasterEntry, uint> InitTitleMaster { get; }

        IImmutableDaoAccessor<MissionMaster, MissionMasterEntry, uint> MissionMaster { get; }

        IMissionTextMasterAccessor MissionTextMaster { get; }

        IImmutableDaoAccessor<MultiplayServerMaster, MultiplayServerMasterEntry, uint> MultiplayServerMaster { get; }

        IImmutableDaoAccessor<ProductItemSetMaster, ProductItemSetMasterEntry, uint> ProductItemSetMaster { get; }

        IProductItemSetTextMasterAccessor ProductItemSetTextMaster { get; }

        IImmutableDaoAccessor<PvpCpuMaster, PvpCpuMasterEntry, uint> PvpCpuMaster { get; }

        IImmutableDaoAccessor<RankMaster, RankMasterEntry, uint> RankMaster { get; }

        IImmutableDaoAccessor<RankMatchMaster, RankMatchMasterEntry, uint> RankMatchMaster { get; }

        /// <summary>
        /// Both rank match reward tables use GuardProperty.GuardUint, while RankMatchMaster itself
        /// uses uint.
        /// </summary>
        IImmutableDaoAccessor<RankMatchRewardIdDesignMaster, RankMatchRewardIdDesignMasterEntry, GuardProperty.GuardUint> RankMatchRewardIdDesignMaster { get; }

        IImmutableDaoAccessor<RankMatchRewardMaster, RankMatchRewardMasterEntry, GuardProperty.GuardUint> RankMatchRewardMaster { get; }

        /// <summary>
        /// RankMatchTextMaster and RankTextMaster come after the reward tables, away from
        /// RankMatchMaster and RankMaster.
        /// </summary>
        IRankMatchTextMasterAccessor RankMatchTextMaster { get; }

        IRankTextMasterAccessor RankTextMaster { get; }

        /// <summary>
        /// ScenarioAnimationMaster and TutorialBattleAnimationMaster have text accessors, while
        /// SkillAnimationMaster and StatusAnimationMaster have none here.
        /// </summary>
        IImmutableDaoAccessor<ScenarioAnimationMaster, ScenarioAnimationMasterEntry, uint> ScenarioAnimationMaster { get; }

        IScenarioAnimationTextMasterAccessor ScenarioAnimationTextMaster { get; }

        IImmutableDaoAccessor<ScheduleMaster, ScheduleMasterEntry, uint> ScheduleMaster { get; }

        IImmutableDaoAccessor<SkillAnimationMaster, SkillAnimationMasterEntry, uint> SkillAnimationMaster { get; }

        IImmutableDaoAccessor<SkillKeywordMaster, SkillKeywordMasterEntry, uint> SkillKeywordMaster { get; }

        ISkillKeywordTextMasterAccessor SkillKeywordTextMaster { get; }

        IImmutableDaoAccessor<SkillMaster, SkillMasterEntry, uint> SkillMaster { get; }

        /// <summary>
        /// It is the only skill table whose third type argument is GuardProperty.GuardUint;
        /// SkillMaster, SkillKeywordMaster and SkillAnimationMaster use uint.
        /// </summary>
        IImmutableDaoAccessor<SkillTargetMaster, SkillTargetMasterEntry, GuardProperty.GuardUint> SkillTargetMaster { get; }

        /// <summary>
        /// SkillTextMaster follows SkillTargetMaster, which has no text accessor in this context.
        /// </summary>
        ISkillTextMasterAccessor SkillTextMaster { get; }

        IImmutableDaoAccessor<StatusAnimationMaster, StatusAnimationMasterEntry, uint> StatusAnimationMaster { get; }

        IImmutableDaoAccessor<StoryEpisodeMaster, StoryEpisodeMasterEntry, uint> StoryEpisodeMaster { get; }

        IStoryEpisodeTextMasterAccessor StoryEpisodeTextMaster { get; }

        IImmutableDaoAccessor<StoryStageMaster, StoryStageMasterEntry, uint> StoryStageMaster { get; }

        IStoryStageTextMasterAccessor StoryStageTextMaster { get; }

        IImmutableDaoAccessor<StoryWorldMaster, StoryWorldMasterEntry, uint> StoryWorldMaster { get; }

        IStoryWorldTextMasterAccessor StoryWorldTextMaster { get; }

        IImmutableDaoAccessor<TipsMaster, TipsMasterEntry, uint> TipsMaster { get; }

        ITipsTextMasterAccessor TipsTextMaster { get; }

        IImmutableDaoAccessor<TitleMaster, TitleMasterEntry, uint> TitleMaster { get; }

        ITitleTextMasterAccessor TitleTextMaster { get; }

        IImmutableDaoAccessor<TutorialBattleAnimationMaster, TutorialBattleAnimationMasterEntry, uint> TutorialBattleAnimationMaster { get; }

        ITutorialBattleAnimationTextMasterAccessor TutorialBattleAnimationTextMaster { get; }

        /// <summary>
        /// TutorialTransitionMaster has no text accessor, unlike TutorialBattleAnimationMaster.
        /// </summary>
        IImmutableDaoAccessor<TutorialTransitionMaster, TutorialTransitionMasterEntry, uint> TutorialTransitionMaster { get; }

        IImmutableDaoAccessor<UILocalizationMaster, UILocalizationMasterEntry, uint> UILocalizationMaster { get; }

        IUILocalizationTextMasterAccessor UILocalizationTextMaster { get; }

        /// <summary>
        /// VariousMaster has no text accessor, like ArenaVariousMaster.
        /// </summary>
        IImmutableDaoAccessor<VariousMaster, VariousMasterEntry, uint> VariousMaster { get; }
    }
}
