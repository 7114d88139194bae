/*
 * Holds one accessor per master table and loads and unloads them as a set. Each dictionary table
 * is an ImmutableDaoAccessor that resolves its DAO through HeapManager.Get by the table type's
 * full name, and Keys lists exactly those names by reflection. The text tables are separate
 * accessor objects that LoadAll loads through the raw asset loader in the given variant and
 * UnloadAll drops. LoadAll runs the heap fetch and every text load together and sets IsLoaded once
 * all have finished. UnloadAll clears the text tables, IsLoaded and Version but leaves the heap
 * alone. A new dictionary table needs only its property, while a new text table must also be added
 * to both LoadAll and UnloadAll.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using TeldaRel.RawAsset;
using TeldaRel.Transaction;
using UniRx;

namespace Mana.MasterContext
{
	/// <summary>
	/// The master tables the game reads: the dictionary tables come from the heap, where the server's masters
	/// are put; the text tables are loaded from the raw assets in the player's language.
	/// </summary>
	public class DefaultMasterContext : IDefaultMasterContext
	{
		/// <summary>
		/// Set only by LoadAll after every load has emitted and cleared only by UnloadAll; a
		/// LoadAll that fails leaves it as it was.
		/// </summary>
		public bool IsLoaded { get; private set; }

		/// <summary>
		/// Set from outside this class and cleared by UnloadAll; LoadAll hands the whole context to
		/// HeapManager.IsSameVersion, and that result decides whether the heap is fetched.
		/// </summary>
		public string Version { get; set; }

		/// <summary>
		/// The dictionary tables: the table of each IImmutableDaoAccessor property.
		/// </summary>
		public IEnumerable<string> Keys
		{
			// Declaring a dictionary table with the concrete ImmutableDaoAccessor type instead of
			// the interface would drop it from this list.
			get
			{
				// Only properties whose declared type is IImmutableDaoAccessor<,,> closed over
				// three arguments pass, so the text accessor properties, IsLoaded, Version and
				// Keys itself (an IEnumerable<string>) fall out. For the AllianceMaster property,
				// argument 0 is the AllianceMaster type, so Keys yields the same FullName that its
				// ImmutableDaoAccessor passes to HeapManager.Get. The query is lazy and reflects
				// again on each enumeration. Its order follows GetProperties, which .NET does not
				// promise to match declaration order.
				return typeof(DefaultMasterContext).GetProperties()
					.Where(property => property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(IImmutableDaoAccessor<,,>))
					.Select(property => property.PropertyType.GetGenericArguments()[0].FullName);
			}
		}

		/// <summary>
		/// Pattern for each dictionary table: the accessor holds no data itself and resolves
		/// through HeapManager on every call. It answers null or an empty list until the heap
		/// returns the table. With a uint key, GetEntry(7) looks up the string "7".
		/// </summary>
		public IImmutableDaoAccessor<AllianceMaster, AllianceMasterEntry, uint> AllianceMaster { get; } = new ImmutableDaoAccessor<AllianceMaster, AllianceMasterEntry, uint>();

		/// <summary>
		/// Each text table is declared by its interface but built as the concrete class that
		/// LoadAll and UnloadAll cast to; giving this property another implementation would make
		/// those casts throw InvalidCastException.
		/// </summary>
		public IAllianceTextMasterAccessor AllianceTextMaster { get; } = new AllianceTextMasterAccessor();

		/// <summary>
		/// Dictionary tables that have no text accessor beside them, like this one, get no step of
		/// their own in LoadAll or UnloadAll and depend only on what HeapManager.Get returns.
		/// </summary>
		public IImmutableDaoAccessor<ArenaCpuDeckMaster, ArenaCpuDeckMasterEntry, uint> ArenaCpuDeckMaster { get; } = new ImmutableDaoAccessor<ArenaCpuDeckMaster, ArenaCpuDeckMasterEntry, uint>();

		public IImmutableDaoAccessor<ArenaPickCardRarityWeightMaster, ArenaPickCardRarityWeightMasterEntry, uint> ArenaPickCardRarityWeightMaster { get; } = new ImmutableDaoAccessor<ArenaPickCardRarityWeightMaster, ArenaPickCardRarityWeightMasterEntry, uint>();

		public IImmutableDaoAccessor<ArenaPickCardWeightMaster, ArenaPickCardWeightMasterEntry, uint> ArenaPickCardWeightMaster { get; } = new ImmutableDaoAccessor<ArenaPickCardWeightMaster, ArenaPickCardWeightMasterEntry, uint>();

		public IImmutableDaoAccessor<ArenaPickGuardianWeightMaster, ArenaPickGuardianWeightMasterEntry, uint> ArenaPickGuardianWeightMaster { get; } = new ImmutableDaoAccessor<ArenaPickGuardianWeightMaster, ArenaPickGuardianWeightMasterEntry, uint>();

		public IImmutableDaoAccessor<ArenaRewardMaster, ArenaRewardMasterEntry, uint> ArenaRewardMaster { get; } = new ImmutableDaoAccessor<ArenaRewardMaster, ArenaRewardMasterEntry, uint>();

		public IImmutableDaoAccessor<ArenaVariousMaster, ArenaVariousMasterEntry, uint> ArenaVariousMaster { get; } = new ImmutableDaoAccessor<ArenaVariousMaster, ArenaVariousMasterEntry, uint>();

		/// <summary>
		/// Keyed by GuardProperty.GuardUint rather than uint; because ImmutableDaoAccessor looks up
		/// id.ToString(), the lookup string is whatever that type's ToString returns.
		/// </summary>
		public IImmutableDaoAccessor<BannerMaster, BannerMasterEntry, GuardProperty.GuardUint> BannerMaster { get; } = new ImmutableDaoAccessor<BannerMaster, BannerMasterEntry, GuardProperty.GuardUint>();

		public IBannerTextMasterAccessor BannerTextMaster { get; } = new BannerTextMasterAccessor();

		public IImmutableDaoAccessor<BattleBackgroundMaster, BattleBackgroundMasterEntry, uint> BattleBackgroundMaster { get; } = new ImmutableDaoAccessor<BattleBackgroundMaster, BattleBackgroundMasterEntry, uint>();

		/// <summary>
		/// Also keyed by GuardProperty.GuardUint, so lookups rest on that type's ToString, as for
		/// BannerMaster.
		/// </summary>
		public IImmutableDaoAccessor<CardMaster, CardMasterEntry, GuardProperty.GuardUint> CardMaster { get; } = new ImmutableDaoAccessor<CardMaster, CardMasterEntry, GuardProperty.GuardUint>();

		public IImmutableDaoAccessor<CardStatusMaster, CardStatusMasterEntry, uint> CardStatusMaster { get; } = new ImmutableDaoAccessor<CardStatusMaster, CardStatusMasterEntry, uint>();

		public ICardStatusTextMasterAccessor CardStatusTextMaster { get; } = new CardStatusTextMasterAccessor();

		public ICardTextMasterAccessor CardTextMaster { get; } = new CardTextMasterAccessor();

		public IImmutableDaoAccessor<CardTribeMaster, CardTribeMasterEntry, uint> CardTribeMaster { get; } = new ImmutableDaoAccessor<CardTribeMaster, CardTribeMasterEntry, uint>();

		public ICardTribeTextMasterAccessor CardTribeTextMaster { get; } = new CardTribeTextMasterAccessor();

		public IImmutableDaoAccessor<CpuBattleMaster, CpuBattleMasterEntry, uint> CpuBattleMaster { get; } = new ImmutableDaoAccessor<CpuBattleMaster, CpuBattleMasterEntry, uint>();

		public IImmutableDaoAccessor<CpuFeatureMaster, CpuFeatureMasterEntry, uint> CpuFeatureMaster { get; } = new ImmutableDaoAccessor<CpuFeatureMaster, CpuFeatureMasterEntry, uint>();

		public IImmutableDaoAccessor<CpuManualAIMaster, CpuManualAIMasterEntry, uint> CpuManualAIMaster { get; } = new ImmutableDaoAccessor<CpuManualAIMaster, CpuManualAIMasterEntry, uint>();

		public IImmutableDaoAccessor<CurrencyMaster, CurrencyMasterEntry, uint> CurrencyMaster { get; } = new ImmutableDaoAccessor<CurrencyMaster, CurrencyMasterEntry, uint>();

		public IImmutableDaoAccessor<DeckRecipeLabelMaster, DeckRecipeLabelMasterEntry, uint> DeckRecipeLabelMaster { get; } = new ImmutableDaoAccessor<DeckRecipeLabelMaster, DeckRecipeLabelMasterEntry, uint>();

		public IDeckRecipeLabelTextMasterAccessor DeckRecipeLabelTextMaster { get; } = new DeckRecipeLabelTextMasterAccessor();

		public IImmutableDaoAccessor<DeckRecipeMaster, DeckRecipeMasterEntry, uint> DeckRecipeMaster { get; } = new ImmutableDaoAccessor<DeckRecipeMaster, DeckRecipeMasterEntry, uint>();

		public IDeckRecipeTextMasterAccessor DeckRecipeTextMaster { get; } = new DeckRecipeTextMasterAccessor();

		public IImmutableDaoAccessor<EventLeagueMaster, EventLeagueMasterEntry, uint> EventLeagueMaster { get; } = new ImmutableDaoAccessor<EventLeagueMaster, EventLeagueMasterEntry, uint>();

		public IEventLeagueTextMasterAccessor EventLeagueTextMaster { get; } = new EventLeagueTextMasterAccessor();

		public IImmutableDaoAccessor<EventMatchMaster, EventMatchMasterEntry, uint> EventMatchMaster { get; } = new ImmutableDaoAccessor<EventMatchMaster, EventMatchMasterEntry, uint>();

		public IEventMatchTextMasterAccessor EventMatchTextMaster { get; } = new EventMatchTextMasterAccessor();

		/// <summary>
		/// GuardProperty.GuardUint key, with the same ToString-based lookup.
		/// </summary>
		public IImmutableDaoAccessor<EventRewardMaster, EventRewardMasterEntry, GuardProperty.GuardUint> EventRewardMaster { get; } = new ImmutableDaoAccessor<EventRewardMaster, EventRewardMasterEntry, GuardProperty.GuardUint>();

		public IImmutableDaoAccessor<ExpansionMaster, ExpansionMasterEntry, uint> ExpansionMaster { get; } = new ImmutableDaoAccessor<ExpansionMaster, ExpansionMasterEntry, uint>();

		public IExpansionTextMasterAccessor ExpansionTextMaster { get; } = new ExpansionTextMasterAccessor();

		public IImmutableDaoAccessor<GachaAnimationLotMaster, GachaAnimationLotMasterEntry, uint> GachaAnimationLotMaster { get; } = new ImmutableDaoAccessor<GachaAnimationLotMaster, GachaAnimationLotMasterEntry, uint>();

		public IImmutableDaoAccessor<GachaFeatureCardMaster, GachaFeatureCardMasterEntry, uint> GachaFeatureCardMaster { get; } = new ImmutableDaoAccessor<GachaFeatureCardMaster, GachaFeatureCardMasterEntry, uint>();

		public IImmutableDaoAccessor<GachaHallMaster, GachaHallMasterEntry, uint> GachaHallMaster { get; } = new ImmutableDaoAccessor<GachaHallMaster, GachaHallMasterEntry, uint>();

		public IGachaHallTextMasterAccessor GachaHallTextMaster { get; } = new GachaHallTextMasterAccessor();

		public IImmutableDaoAccessor<GuardianMaster, GuardianMasterEntry, uint> GuardianMaster { get; } = new ImmutableDaoAccessor<GuardianMaster, GuardianMasterEntry, uint>();

		public IGuardianTextMasterAccessor GuardianTextMaster { get; } = new GuardianTextMasterAccessor();

		public IImmutableDaoAccessor<InductionModalMaster, InductionModalMasterEntry, uint> InductionModalMaster { get; } = new ImmutableDaoAccessor<InductionModalMaster, InductionModalMasterEntry, uint>();

		public IInductionModalTextMasterAccessor InductionModalTextMaster { get; } = new InductionModalTextMasterAccessor();

		public IImmutableDaoAccessor<InitCardPossessionMaster, InitCardPossessionMasterEntry, uint> InitCardPossessionMaster { get; } = new ImmutableDaoAccessor<InitCardPossessionMaster, InitCardPossessionMasterEntry, uint>();

		public IImmutableDaoAccessor<InitDeckMaster, InitDeckMasterEntry, uint> InitDeckMaster { get; } = new ImmutableDaoAccessor<InitDeckMaster, InitDeckMasterEntry, uint>();

		public IInitDeckTextMasterAccessor InitDeckTextMaster { get; } = new InitDeckTextMasterAccessor();

		public IImmutableDaoAccessor<InitMissionMaster, InitMissionMasterEntry, uint> InitMissionMaster { get; } = new ImmutableDaoAccessor<InitMissionMaster, InitMissionMasterEntry, uint>();

		public IImmutableDaoAccessor<InitPlacementMaster, InitPlacementMasterEntry, uint> InitPlacementMaster { get; } = new ImmutableDaoAccessor<InitPlacementMaster, InitPlacementMasterEntry, uint>();

		public IImmutableDaoAccessor<InitTitleMaster, InitTitleMasterEntry, uint> InitTitleMaster { get; } = new ImmutableDaoAccessor<InitTitleMaster, InitTitleMasterEntry, uint>();

		public IImmutableDaoAccessor<MissionMaster, MissionMasterEntry, uint> MissionMaster { get; } = new ImmutableDaoAccessor<MissionMaster, MissionMasterEntry, uint>();

		public IMissionTextMasterAccessor MissionTextMaster { get; } = new MissionTextMasterAccessor();

		public IImmutableDaoAccessor<MultiplayServerMaster, MultiplayServerMasterEntry, uint> MultiplayServerMaster { get; } = new ImmutableDaoAccessor<MultiplayServerMaster, MultiplayServerMasterEntry, uint>();

		public IImmutableDaoAccessor<ProductItemSetMaster, ProductItemSetMasterEntry, uint> ProductItemSetMaster { get; } = new ImmutableDaoAccessor<ProductItemSetMaster, ProductItemSetMasterEntry, uint>();

		public IProductItemSetTextMasterAccessor ProductItemSetTextMaster { get; } = new ProductItemSetTextMasterAccessor();

		public IImmutableDaoAccessor<PvpCpuMaster, PvpCpuMasterEntry, uint> PvpCpuMaster { get; } = new ImmutableDaoAccessor<PvpCpuMaster, PvpCpuMasterEntry, uint>();

		public IImmutableDaoAccessor<RankMaster, RankMasterEntry, uint> RankMaster { get; } = new ImmutableDaoAccessor<RankMaster, RankMasterEntry, uint>();

		public IImmutableDaoAccessor<RankMatchMaster, RankMatchMasterEntry, uint> RankMatchMaster { get; } = new ImmutableDaoAccessor<RankMatchMaster, RankMatchMasterEntry, uint>();

		/// <summary>
		/// GuardProperty.GuardUint key; lookups use its ToString result as the dictionary key.
		/// </summary>
		public IImmutableDaoAccessor<RankMatchRewardIdDesignMaster, RankMatchRewardIdDesignMasterEntry, GuardProperty.GuardUint> RankMatchRewardIdDesignMaster { get; } = new ImmutableDaoAccessor<RankMatchRewardIdDesignMaster, RankMatchRewardIdDesignMasterEntry, GuardProperty.GuardUint>();

		/// <summary>
		/// GuardProperty.GuardUint key, looked up through its ToString like the other guarded
		/// tables.
		/// </summary>
		public IImmutableDaoAccessor<RankMatchRewardMaster, RankMatchRewardMasterEntry, GuardProperty.GuardUint> RankMatchRewardMaster { get; } = new ImmutableDaoAccessor<RankMatchRewardMaster, RankMatchRewardMasterEntry, GuardProperty.GuardUint>();

		public IRankMatchTextMasterAccessor RankMatchTextMaster { get; } = new RankMatchTextMasterAccessor();

		public IRankTextMasterAccessor RankTextMaster { get; } = new RankTextMasterAccessor();

		public IImmutableDaoAccessor<ScenarioAnimationMaster, ScenarioAnimationMasterEntry, uint> ScenarioAnimationMaster { get; } = new ImmutableDaoAccessor<ScenarioAnimationMaster, ScenarioAnimationMasterEntry, uint>();

		public IScenarioAnimationTextMasterAccessor ScenarioAnimationTextMaster { get; } = new ScenarioAnimationTextMasterAccessor();

		public IImmutableDaoAccessor<ScheduleMaster, ScheduleMasterEntry, uint> ScheduleMaster { get; } = new ImmutableDaoAccessor<ScheduleMaster, ScheduleMasterEntry, uint>();

		public IImmutableDaoAccessor<SkillAnimationMaster, SkillAnimationMasterEntry, uint> SkillAnimationMaster { get; } = new ImmutableDaoAccessor<SkillAnimationMaster, SkillAnimationMasterEntry, uint>();

		public IImmutableDaoAccessor<SkillKeywordMaster, SkillKeywordMasterEntry, uint> SkillKeywordMaster { get; } = new ImmutableDaoAccessor<SkillKeywordMaster, SkillKeywordMasterEntry, uint>();

		public ISkillKeywordTextMasterAccessor SkillKeywordTextMaster { get; } = new SkillKeywordTextMasterAccessor();

		public IImmutableDaoAccessor<SkillMaster, SkillMasterEntry, uint> SkillMaster { get; } = new ImmutableDaoAccessor<SkillMaster, SkillMasterEntry, uint>();

		/// <summary>
		/// GuardProperty.GuardUint key; the only such table among the skill tables here.
		/// </summary>
		public IImmutableDaoAccessor<SkillTargetMaster, SkillTargetMasterEntry, GuardProperty.GuardUint> SkillTargetMaster { get; } = new ImmutableDaoAccessor<SkillTargetMaster, SkillTargetMasterEntry, GuardProperty.GuardUint>();

		public ISkillTextMasterAccessor SkillTextMaster { get; } = new SkillTextMasterAccessor();

		public IImmutableDaoAccessor<StatusAnimationMaster, StatusAnimationMasterEntry, uint> StatusAnimationMaster { get; } = new ImmutableDaoAccessor<StatusAnimationMaster, StatusAnimationMasterEntry, uint>();

		public IImmutableDaoAccessor<StoryEpisodeMaster, StoryEpisodeMasterEntry, uint> StoryEpisodeMaster { get; } = new ImmutableDaoAccessor<StoryEpisodeMaster, StoryEpisodeMasterEntry, uint>();

		public IStoryEpisodeTextMasterAccessor StoryEpisodeTextMaster { get; } = new StoryEpisodeTextMasterAccessor();

		public IImmutableDaoAccessor<StoryStageMaster, StoryStageMasterEntry, uint> StoryStageMaster { get; } = new ImmutableDaoAccessor<StoryStageMaster, StoryStageMasterEntry, uint>();

		public IStoryStageTextMasterAccessor StoryStageTextMaster { get; } = new StoryStageTextMasterAccessor();

		public IImmutableDaoAccessor<StoryWorldMaster, StoryWorldMasterEntry, uint> StoryWorldMaster { get; } = new ImmutableDaoAccessor<StoryWorldMaster, StoryWorldMasterEntry, uint>();

		public IStoryWorldTextMasterAccessor StoryWorldTextMaster { get; } = new StoryWorldTextMasterAccessor();

		public IImmutableDaoAccessor<TipsMaster, TipsMasterEntry, uint> TipsMaster { get; } = new ImmutableDaoAccessor<TipsMaster, TipsMasterEntry, uint>();

		public ITipsTextMasterAccessor TipsTextMaster { get; } = new TipsTextMasterAccessor();

		public IImmutableDaoAccessor<TitleMaster, TitleMasterEntry, uint> TitleMaster { get; } = new ImmutableDaoAccessor<TitleMaster, TitleMasterEntry, uint>();

		public ITitleTextMasterAccessor TitleTextMaster { get; } = new TitleTextMasterAccessor();

		public IImmutableDaoAccessor<TutorialBattleAnimationMaster, TutorialBattleAnimationMasterEntry, uint> TutorialBattleAnimationMaster { get; } = new ImmutableDaoAccessor<TutorialBattleAnimationMaster, TutorialBattleAnimationMasterEntry, uint>();

		public ITutorialBattleAnimationTextMasterAccessor TutorialBattleAnimationTextMaster { get; } = new TutorialBattleAnimationTextMasterAccessor();

		public IImmutableDaoAccessor<TutorialTransitionMaster, TutorialTransitionMasterEntry, uint> TutorialTransitionMaster { get; } = new ImmutableDaoAccessor<TutorialTransitionMaster, TutorialTransitionMasterEntry, uint>();

		public IImmutableDaoAccessor<UILocalizationMaster, UILocalizationMasterEntry, uint> UILocalizationMaster { get; } = new ImmutableDaoAccessor<UILocalizationMaster, UILocalizationMasterEntry, uint>();

		/// <summary>
		/// This is the last text accessor, and LoadAll and UnloadAll each end with it; a text
		/// accessor added after it must be appended to both.
		/// </summary>
		public IUILocalizationTextMasterAccessor UILocalizationTextMaster { get; } = new UILocalizationTextMasterAccessor();

		/// <summary>
		/// Any IImmutableDaoAccessor property added anywhere in the class adds its table type's
		/// full name to Keys with no other change.
		/// </summary>
		public IImmutableDaoAccessor<VariousMaster, VariousMasterEntry, uint> VariousMaster { get; } = new ImmutableDaoAccessor<VariousMaster, VariousMasterEntry, uint>();

		/// <summary>
		/// The loader and variant reach only the text tables, and the dictionary tables come
		/// through the heap whatever variant is given. Nothing here checks IsLoaded, so a second
		/// call requests every text table again.
		/// </summary>
		public IObservable<Unit> LoadAll(RawAssetLoader loader, string variant)
		{
			// The dictionary tables come from the server, unless the heap holds this version's already.
			IObservable<Unit> loadMasters = HeapManager.IsSameVersion(this) ? Observable.ReturnUnit() : HeapManager.CreateGetMastersJob(this, "DefaultMasterContext Load");
			// WhenAll waits for the master step and each text load, then emits once, and only then
			// does Do set IsLoaded. If any of them errors, the error reaches the subscriber and
			// IsLoaded is not set. When the version check holds, ReturnUnit completes at once and
			// only the text loads are waited for.
			return Observable
				.WhenAll(
					loadMasters,
					((AllianceTextMasterAccessor)AllianceTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((BannerTextMasterAccessor)BannerTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((CardStatusTextMasterAccessor)CardStatusTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((CardTextMasterAccessor)CardTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((CardTribeTextMasterAccessor)CardTribeTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((DeckRecipeLabelTextMasterAccessor)DeckRecipeLabelTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((DeckRecipeTextMasterAccessor)DeckRecipeTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((EventLeagueTextMasterAccessor)EventLeagueTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((EventMatchTextMasterAccessor)EventMatchTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((ExpansionTextMasterAccessor)ExpansionTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((GachaHallTextMasterAccessor)GachaHallTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((GuardianTextMasterAccessor)GuardianTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((InductionModalTextMasterAccessor)InductionModalTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((InitDeckTextMasterAccessor)InitDeckTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((MissionTextMasterAccessor)MissionTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((ProductItemSetTextMasterAccessor)ProductItemSetTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((RankMatchTextMasterAccessor)RankMatchTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((RankTextMasterAccessor)RankTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((ScenarioAnimationTextMasterAccessor)ScenarioAnimationTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((SkillKeywordTextMasterAccessor)SkillKeywordTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((SkillTextMasterAccessor)SkillTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((StoryEpisodeTextMasterAccessor)StoryEpisodeTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((StoryStageTextMasterAccessor)StoryStageTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((StoryWorldTextMasterAccessor)StoryWorldTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((TipsTextMasterAccessor)TipsTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((TitleTextMasterAccessor)TitleTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((TutorialBattleAnimationTextMasterAccessor)TutorialBattleAnimationTextMaster).LoadAsync(loader, variant).AsUnitObservable(),
					((UILocalizationTextMasterAccessor)UILocalizationTextMaster).LoadAsync(loader, variant).AsUnitObservable())
				.Do(_ => IsLoaded = true)
				.AsUnitObservable();
		}

		/// <summary>
		/// Only the text tables are dropped, so the dictionary accessors keep answering from
		/// whatever the heap holds after this call. This list must match the text loads in LoadAll
		/// one for one; otherwise a table would stay loaded or never load.
		/// </summary>
		public void UnloadAll()
		{
			((AllianceTextMasterAccessor)AllianceTextMaster).Unload();
			((BannerTextMasterAccessor)BannerTextMaster).Unload();
			((CardStatusTextMasterAccessor)CardStatusTextMaster).Unload();
			((CardTextMasterAccessor)CardTextMaster).Unload();
			((CardTribeTextMasterAccessor)CardTribeTextMaster).Unload();
			((DeckRecipeLabelTextMasterAccessor)DeckRecipeLabelTextMaster).Unload();
			((DeckRecipeTextMasterAccessor)DeckRecipeTextMaster).Unload();
			((EventLeagueTextMasterAccessor)EventLeagueTextMaster).Unload();
			((EventMatchTextMasterAccessor)EventMatchTextMaster).Unload();
			((ExpansionTextMasterAccessor)ExpansionTextMaster).Unload();
			((GachaHallTextMasterAccessor)GachaHallTextMaster).Unload();
			((GuardianTextMasterAccessor)GuardianTextMaster).Unload();
			((InductionModalTextMasterAccessor)InductionModalTextMaster).Unload();
			((InitDeckTextMasterAccessor)InitDeckTextMaster).Unload();
			((MissionTextMasterAccessor)MissionTextMaster).Unload();
			((ProductItemSetTextMasterAccessor)ProductItemSetTextMaster).Unload();
			((RankMatchTextMasterAccessor)RankMatchTextMaster).Unload();
			((RankTextMasterAccessor)RankTextMaster).Unload();
			((ScenarioAnimationTextMasterAccessor)ScenarioAnimationTextMaster).Unload();
			((SkillKeywordTextMasterAccessor)SkillKeywordTextMaster).Unload();
			((SkillTextMasterAccessor)SkillTextMaster).Unload();
			((StoryEpisodeTextMasterAccessor)StoryEpisodeTextMaster).Unload();
			((StoryStageTextMasterAccessor)StoryStageTextMaster).Unload();
			((StoryWorldTextMasterAccessor)StoryWorldTextMaster).Unload();
			((TipsTextMasterAccessor)TipsTextMaster).Unload();
			((TitleTextMasterAccessor)TitleTextMaster).Unload();
			((TutorialBattleAnimationTextMasterAccessor)TutorialBattleAnimationTextMaster).Unload();
			((UILocalizationTextMasterAccessor)UILocalizationTextMaster).Unload();
			// Cleared after the unloads, so IsLoaded stays false from here until a later LoadAll
			// emits.
			IsLoaded = false;
			// Version goes with the loaded state, so the next LoadAll hands
			// HeapManager.IsSameVersion a context whose Version is null.
			Version = null;
		}
	}
}
