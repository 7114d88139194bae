/*
 * Boots the game's services without the usual title flow and then drives a battle state machine
 * through a fixed chain of debug phases. Start calls the nested _GameApplication's Initialize,
 * which creates the global singletons, and then Load, which runs login, downloads assets when
 * required, and loads text masters and player data. Only after that whole chain emits does
 * _Initialize run. _Initialize starts the debug menus in debug builds, marks the shared
 * GameApplication as loaded through reflection, and hands _previousPhaseTonextPhaseMap to the
 * state machine before entering debugInit. _GameApplication keeps its own initialized and loaded
 * flags, so repeated calls return at once.
 */
using TeldaRel;
using TeldaRel.AssetBundle;
using TeldaRel.DeAL;
using TeldaRel.RawAsset;
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using Mana.Dao.MasterData;
using Mana.Framework.AssetDownload;
using Mana.Framework.Audio;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.UI;
using Mana.GameComponent.Achievement;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.ManaDebug.DebugMenu;
using Mana.GameComponent.ManaDebug.UGUIDebugMenu;
using Mana.GameComponent.ManaDebug.UGUIDebugMenu.BattleScene;
using Mana.GameComponent.Platform;
using Mana.MasterContext;
using Mana.Scene.Mission.Manager;
using Mana.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UniRx;
using UnityEngine;
using Mana.Model;
using Mana.Model.Card;
using Mana.Framework.WebTexture;
using PreferenceAccessor;
using Mana.GameComponent.Battle.DebugState;


namespace Mana.Scene
{
	public class SkillDebugRoot : SceneRoot
	{

		/// <summary>
		/// Spawned as the UGUI debug menu under _debugMenuContainerParentTransform in debug builds.
		/// </summary>
		[SerializeField]
		private GameObject _debugMenuContainerPrefab;

		[SerializeField]
		private Transform _debugMenuContainerParentTransform;

		/// <summary>
		/// This list and the container prefab must both be non-null for the debug menu to spawn.
		/// </summary>
		[SerializeField]
		private List<GameObject> _debugContainerBasePrefabList;

		/// <summary>
		/// Maps each finished phase to the next one. From debugInit the chain passes once through
		/// debugOpening, debugDeployingGuardians, debugGiveOpeningHand and debugDueling into
		/// beginning. It then loops beginning, debugMain, ending, beginning with no exit.
		/// Dictionary keys are unique, so each phase has exactly one successor.
		/// </summary>
		private readonly Dictionary<string, string> _previousPhaseTonextPhaseMap = new Dictionary<string, string>()
		{
			{"debugInit","debugOpening" },
			{"debugOpening","debugDeployingGuardians" },
			{"debugDeployingGuardians","debugGiveOpeningHand" },
			{"debugGiveOpeningHand","debugDueling" },
			{"debugDueling","beginning" },
			{ "beginning","debugMain" },
			{ "debugMain","ending" },
			{ "ending","beginning" }
		};

		/// <summary>
		/// Calls to this method compiled elsewhere are dropped unless DEBUG or DEBUG_MENU_ENABLED
		/// is defined.
		/// </summary>
		[Conditional("DEBUG")]
		[Conditional("DEBUG_MENU_ENABLED")]
		protected void Start()
		{
			// Initialize runs first. Load is subscribed only after Initialize emits, and it runs
			// under the connecting overlay. A game exception shows a retry dialog, and _Initialize
			// runs once the whole load has emitted. AddTo disposes the chain when this component
			// is destroyed.
			_GameApplication.Instance
				.Initialize()
				.UsingConnectingOverlayWith(_ => _GameApplication.Instance.Load())
				.ShowDialogIfGameException(ExceptionDialogType.Retry)
				.Subscribe(_ => _Initialize())
				.AddTo(this);
		}

		protected override void _EarlyInitialize()
		{
			_AddDebugStateComponents();
		}

		protected override void _Initialize()
		{
			// Time.timeScale is global and persists across scene loads, so it is reset to normal
			// speed here.
			Time.timeScale = 1;
			// Only one touch is reported at a time while this scene runs.
			Input.multiTouchEnabled = false;
			// TimeManager exists at this point because Initialize created it before _Initialize
			// was reached.
			CardInfo.CachedCurrentDateTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

			//================ DEBUG MENU ==================
			if (UnityEngine.Debug.isDebugBuild)
			{
				// Any exception from finding or starting the DebugMenu SceneDebug is swallowed, so
				// the UGUI menu and the state machine still start.
				try
				{
					var sceneDebug = GetComponent<Mana.GameComponent.ManaDebug.DebugMenu.SceneDebug>();
					if (sceneDebug != null)
					{
						sceneDebug.StartDebugMode();
					}
				}
				catch (Exception) { }

				// The parent transform is not checked here and is passed on as it is.
				if (_debugMenuContainerPrefab != null && _debugContainerBasePrefabList != null)
				{
					var go = Mana.GameComponent.Common.UI.CommonUITools.SpawnPrefab<Mana.GameComponent.ManaDebug.UGUIDebugMenu.SceneDebug>(_debugMenuContainerPrefab, _debugMenuContainerParentTransform, true);
					// The shortcut is added to this scene's GameObject and given the spawned menu.
					var shortcut = CachedGameObject.AddComponent<BattleSceneDebugShortcut>();
					shortcut.Initialize(go);
				}
			}

			// Marks the shared GameApplication instance as loaded by setting its IsLoaded property
			// by name. If no such property exists, GetProperty returns null and the SetValue call
			// throws NullReferenceException.
			Type type = GameApplication.Instance.GetType();
			var field = type.GetProperty("IsLoaded");
			field.SetValue(GameApplication.Instance, true, null);

			// The state machine must be on this object or one of its children. Otherwise
			// GetComponentInChildren returns null and Initialize throws.
			var bsm = this.GetComponentInChildren<Mana.GameComponent.Common.ManaBattleStateMachine>();
			bsm.Initialize(_previousPhaseTonextPhaseMap);

			// debugInit is the only phase in the map that no other phase leads to, so it is
			// entered once per scene.
			bsm.Goto("debugInit");

		}

		/// <summary>
		/// Adds the six debug battle state components to this scene's GameObject, one AddComponent
		/// call each.
		/// </summary>
		private void _AddDebugStateComponents()
		{
			CachedGameObject.AddComponent<BattleStateDebugInit>();
			CachedGameObject.AddComponent<BattleStateDebugOpening>();
			CachedGameObject.AddComponent<BattleStateDebugDeployingGuardians>();
			CachedGameObject.AddComponent<BattleStateDebugGiveOpeningHand>();
			CachedGameObject.AddComponent<BattleStateDebugDueling>();
			CachedGameObject.AddComponent<BattleStateDebugMain>();
		}

		/// <summary>
		/// Holds the one-time bootstrap steps in a single static Instance. Its flags live for the
		/// whole app domain, so re-entering this scene skips both steps once they have succeeded.
		/// </summary>
		private class _GameApplication
		{
			public static readonly _GameApplication Instance =
				new _GameApplication();

			private ApplicationVersion.VersionChecker _versionChecker;

			/// <summary>
			/// Set only when the Initialize result emits, not when the singletons are created.
			/// </summary>
			private bool _isInitialized;

			private bool _isLoaded;

			public bool IsLoaded
			{
				get { return _isLoaded; }
			}

			/// <summary>
			/// Overwritten on every Initialize call, including calls that return early.
			/// </summary>
			private float _startTime;

			/// <summary>
			/// _ApplicationInitializeProcess creates the singletons at call time, not on
			/// subscription. The returned observable only sets the flag.
			/// </summary>
			public IObservable<Unit> Initialize()
			{
				_startTime = Time.realtimeSinceStartup;

				if (_isInitialized)
				{
					return Observable.Return(Unit.Default);
				}

				return _ApplicationInitializeProcess()
					.Do(_ => _isInitialized = true);
			}

			/// <summary>
			/// Defer postpones creating the version checker and building the chain until
			/// subscription, so calling Load by itself has no side effects.
			/// </summary>
			public IObservable<Unit> Load()
			{
				if (_isLoaded)
				{
					return Observable.Return(Unit.Default);
				}

				return Observable.Defer(() =>
				{

					_versionChecker = new VersionChecker(new VersionAccessor(), PreferenceAccessor.PreferenceAccessor.Instance);
					// isSoundOn is false, so the pass-through Observable.Return is taken and
					// loadSoundObservable is never subscribed. When true, it would save audio
					// files, wait for DeAL and load the banks before the launch process.
					bool isSoundOn = false;

					// This chain is only assembled here. _SaveFileFromBundleAudioProcess reads
					// _versionChecker inside its own Defer, so the checker assigned above is in
					// place when it runs.
					var loadSoundObservable = _SaveFileFromBundleAudioProcess()
													.SelectMany(_ => _WaitDeALProjectCoroutine())
													.SelectMany(_ => _LoadBundledSound());

					// _isLoaded is set, and the version checker told it is updated, only after the
					// whole launch process emits. An error leaves both untouched, so a later Load
					// call tries again.
					return Observable.ReturnUnit()
										.SelectMany(a => isSoundOn ? loadSoundObservable : Observable.Return(a))
										.SelectMany(_ => Debug_LaunchFromEditorProcess())
										.Do(_ => _isLoaded = true)
										.Do(_ => _versionChecker.Updated());
				});
			}

			/// <summary>
			/// Each CreateInstance call runs synchronously, in the order listed. The result is an
			/// already-completed unit that callers chain on.
			/// </summary>
			private IObservable<Unit> _ApplicationInitializeProcess()
			{
				GameSingleton<AchievementManager>.CreateInstance();
				GameSingleton<AnalysisLogManager>.CreateInstance();
				GameSingleton<AssetDownloadManager>.CreateInstance();
				GameSingleton<AudioSystem>.CreateInstance();
				GameSingleton<BackKeyManager>.CreateInstance();
				GameSingleton<ConnectingOverlayManager>.CreateInstance();
				GameSingleton<ExceptionDialogManager>.CreateInstance();
				GameSingleton<ExceptionManager>.CreateInstance();
				GameSingleton<ExpansionResourceStore>.CreateInstance();

				GameSingleton<FieldCardPacker>.CreateInstance();
				GameSingleton<GlobalNotifierManager>.CreateInstance();
				GameSingleton<LoginManager>.CreateInstance();
				GameSingleton<LocalizationManager>.CreateInstance();
				GameSingleton<MissionManager>.CreateInstance();
				GameSingleton<PlatformAchievementManager>.CreateInstance();
				GameSingleton<TransactionManagerProxy>.CreateInstance();
				GameSingleton<TimeManager>.CreateInstance();
				GameSingleton<TutorialManager>.CreateInstance();
				GameSingleton<TouchEffectManager>.CreateInstance();
				GameSingleton<TouchGuardManager>.CreateInstance();
				SakashoManager.CreateInstance();
				return Observable.Return(Unit.Default);
			}

			// BundleAudioのセーブ　完了まで待機
			private IObservable<Unit> _SaveFileFromBundleAudioProcess()
			{
				return Observable.Defer(() =>
				{
					// Bundle audio files are saved only when the version checker reports a change;
					// otherwise the step completes at once.
					if (_versionChecker.IsChanged)
					{
						// Any failure is replaced by GameFatalDeALException, and the original
						// exception is not carried along.
						return BundleAudioFileProvider.SaveFilesFromBundleAudio(Setting<DeALBundleSetting>.Instance)
							.Catch((Exception e) =>
							{
								return Observable.Throw<Unit>(new GameFatalDeALException());
							});
					}
					return Observable.Return(Unit.Default);
				});
			}

			/// <summary>
			/// SelectMany in Load turns this coroutine into an observable step that completes when
			/// the coroutine ends.
			/// </summary>
			private IEnumerator _WaitDeALProjectCoroutine()
			{
				// Polls once per frame until the audio project is available. IsEternalStatus ends
				// the wait early without the project becoming available, and the channel setup
				// below still runs.
				while (!AudioControlManager.AudioProject.IsAvailable)
				{
					if (AudioControlManager.AudioProject.IsEternalStatus)
					{
						break;
					}
					yield return null;
				}

				// Channel preparation runs through MainThreadDispatcher and finishes before any
				// volume is applied.
				yield return MainThreadDispatcher
						.StartCoroutine(GameSingleton<AudioSystem>.Instance.PrepareChannels());

				///// 音量調整
				var volumeModel = new SoundVolumeModel();
				// Volumes come from the current BGM, SE and voice values of a freshly created
				// SoundVolumeModel.
				var audioMgr = Singleton<GameAudioManager>.Instance;

				audioMgr.SetBgmVolume(volumeModel.BgmCurrent);
				audioMgr.SetSeVolume(volumeModel.SeCurrent);
				audioMgr.SetVoiceVolume(volumeModel.VoiceCurrent);
			}

			// サウンドアセットバンドルのロード
			private IObservable<Unit> _LoadBundledSound()
			{
				// The SE bank load starts only after the BGM bank load emits.
				return Observable.Defer(() =>
				{
					// サウンドアセットバンドルのロード
					return Observable.Return(Unit.Default)
						.SelectMany(_ => Singleton<GameAudioManager>.Instance.LoadBank(GameAudioManager.BankType.BGM_Bundle.ToString()))
						.SelectMany(_ => Singleton<GameAudioManager>.Instance.LoadBank(GameAudioManager.BankType.SE_Bundle.ToString()))
						.AsUnitObservable();
				});
			}

			/// <summary>
			/// Runs InitializePlayerDataProcess as the last step of the launch chain.
			/// </summary>
			private IObservable<Unit> _Debug_InitializePlayerDataProcess()
			{
				var process = new InitializePlayerDataProcess();
				return process.Execute();
			}

			private IObservable<Unit> Debug_LaunchFromEditorProcess()
			{
				// Copies the localization language into the download manager as soon as this
				// method is called, before any step below runs.
				GameSingleton<AssetDownloadManager>.Instance
					.SetLanguage(GameSingleton<LocalizationManager>.Instance.Language);

				// isSoundOn is false, so the common sound load is skipped and the unit passes
				// straight on.
				bool isSoundOn = false;
				// The steps run in order: title process, default text masters, dictionary refresh,
				// then player data. Each step waits for the previous one to emit.
				return Observable.ReturnUnit()
					.SelectMany(_ => Debug_TitleProcess())
					.SelectMany(_ => _Debug_LoadDefaultMasterContextProcess())
					.Do(_ => GameSingleton<LocalizationManager>.Instance
										.UpdateDictionary())
					.SelectMany(a => isSoundOn ? Debug_LoadCommonSound() : Observable.Return(a))
					.SelectMany(_ => _Debug_InitializePlayerDataProcess());
			}

			/// <summary>
			/// Builds several observables here and subscribes them only through the chain returned
			/// at the end. IsRequiredDownload and StartDownload are invoked while building; only
			/// their subscription waits for login.
			/// </summary>
			private IObservable<Unit> Debug_TitleProcess()
			{
				Func<IObservable<Unit>> loadPlayerDaoProcess = () =>
				{
					// Each key gets TransactionSetting.PlayerClassPrefix appended, so UserDeckData
					// becomes UserDeckData followed by that prefix.
					var keys = new List<string>()
					{
						"UserBattleStatisticsData",
						"UserDeckData",
						"UserMissionData",
						"UserProfileData",
						"UserTitleData",
						"UserUsableGuardianData",
						"UserCardPossessionData"
					}.Select(key => key + TransactionSetting.PlayerClassPrefix).ToArray();

					return Observable.Defer(() =>
					{
						return HeapManager.CreateLoadPlayerDataJob(keys, "LoadPlayerData");
					})
					.AsUnitObservable();
				};

				Func<IObservable<Unit>> initializeSingletonProcess = () =>
				{
					GameSingleton<WebTextureManager>.CreateInstance();
					return Observable.ReturnUnit();
				};

				var reporter = GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter;

				var loginContext = new LoginContext(reporter);
				// With Sakasho disabled, player data is neither fetched nor created, and login
				// passes straight on to loading the DAOs.
				Func<IObservable<Unit>> getOrCreatePlayerDataProcess
					= () => TransactionSetting.UseSakasho
							? new GetOrCreatePlayerDataProcess(loginContext).Execute()
							: Observable.ReturnUnit();

				// Fetches or creates player data, loads the DAOs and creates WebTextureManager. It
				// then emits the same loginContext that was filled during the first step.
				var login = Observable.Return(Unit.Default)
						.SelectMany(_ => getOrCreatePlayerDataProcess()
										.SelectMany(__ => loadPlayerDaoProcess())
										.SelectMany(__ => initializeSingletonProcess()))
						.Select(_ => loginContext)
						.Do(__context =>
						{
							// The player id is copied only when it is positive. Zero or negative
							// ids leave SakashoLoginSetting unchanged.
							if (__context.LoginPlayerId > 0)
							{
								SakashoLoginSetting.PlayerId = __context.LoginPlayerId;
							}
						})
						.RethrowIfSakashoException()
						.AsUnitObservable()
						.ShowDialogIfGameException(ExceptionDialogType.Retry)
						.ShowDialogIfGameFatalException(ExceptionDialogType.Quit);

				// ExecuteStartup is called inside the lambda, so startup begins only when this
				// observable is subscribed, after any download.
				var startup = Observable.ReturnUnit()
									.SelectMany(a => GameSingleton<LoginManager>.Instance.ExecuteStartup(reporter))
									.ShowDialogIfGameException(ExceptionDialogType.Retry)
									.ShowDialogIfGameFatalException(ExceptionDialogType.Quit);

				// Without the Sakasho API or a local bundle path, no download check is made, and
				// false skips the download.
				var fetch =
					(AssetBundleSetting.ShouldUseSakashoAPI || AssetBundleSetting.ShouldUseLocalBundlePath)
					? GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All))
						.Select(a => a.IsRequiredDownload)
						.RethrowIfSakashoException()
						.ShowDialogIfGameException(ExceptionDialogType.Retry)
						.ShowDialogIfGameFatalException(ExceptionDialogType.Quit)
					: Observable.Return(false);


				var download = GameSingleton<AssetDownloadManager>.Instance
								.StartDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All))
								.RethrowIfSakashoException()
								.ShowDialogIfGameException(ExceptionDialogType.Retry)
								.ShowDialogIfGameFatalException(ExceptionDialogType.Quit);

				// Order: login, then the download check, then the download only when the check
				// reported true, then startup.
				return Observable.ReturnUnit()
					.SelectMany(_ => login)
					.SelectMany(_ => fetch)
					.SelectMany(isRequireDownload => isRequireDownload ? download : Observable.ReturnUnit())
					.SelectMany(_ => startup);
			}

			private IObservable<Unit> _Debug_LoadDefaultMasterContextProcess()
			{
				// Text masters always load the Japanese variant, whatever language
				// LocalizationManager holds.
				string variant = LocalizationManager.GetLanguageString(SystemLanguage.Japanese);

				// OnCompletedUpdateMasterData runs only after all text masters and any master job
				// have emitted.
				return
					_LoadAllTextMaster(RawAssetHolder.Default, variant)
						.RethrowIfSakashoException()
						.ShowDialogIfGameException(ExceptionDialogType.Retry)
						.Do((_) => GameSingleton<TransactionManagerProxy>.Instance.OnCompletedUpdateMasterData());
			}

			private IObservable<Unit> _LoadAllTextMaster(RawAssetLoader rawAssetLoader, string variant = null)
			{
				DefaultMasterContext context = MasterContextMap.Default;

				IObservable<Unit> loadObservable = null;

				// Full masters are fetched only when the heap's version differs from the default
				// context. When the versions match, only the text masters load.
				if (!HeapManager.IsSameVersion(context))
				{
					var debugContext = new _DebugMasterContext();
					loadObservable = HeapManager.CreateGetMastersJob(debugContext, "DefaultMasterContext Load");
				}

				// WhenAll subscribes the twelve text master loads and the master job together and
				// emits once all of them complete. An error in any one fails the whole load.
				return Observable
						.WhenAll(
							((IFlatBuffersAccessor<AllianceTextMaster, AllianceTextMasterEntry, uint>)context.AllianceTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<CardStatusTextMaster, CardStatusTextMasterEntry, uint>)context.CardStatusTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<CardTextMaster, CardTextMasterEntry, uint>)context.CardTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<CardTribeTextMaster, CardTribeTextMasterEntry, uint>)context.CardTribeTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<GuardianTextMaster, GuardianTextMasterEntry, uint>)context.GuardianTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<InitDeckTextMaster, InitDeckTextMasterEntry, uint>)context.InitDeckTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<MissionTextMaster, MissionTextMasterEntry, uint>)context.MissionTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<RankMatchTextMaster, RankMatchTextMasterEntry, uint>)context.RankMatchTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<SkillKeywordTextMaster, SkillKeywordTextMasterEntry, uint>)context.SkillKeywordTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<SkillTextMaster, SkillTextMasterEntry, uint>)context.SkillTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<TitleTextMaster, TitleTextMasterEntry, uint>)context.TitleTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							((IFlatBuffersAccessor<UILocalizationTextMaster, UILocalizationTextMasterEntry, uint>)context.UILocalizationTextMaster).LoadAsync(rawAssetLoader, variant).AsUnitObservable(),
							loadObservable ?? Observable.Return(Unit.Default)
							)
						.AsUnitObservable();
			}

			// ロードしたいマスターをここで追加
			private class _DebugMasterContext : IMasterContext
			{
				/// <summary>
				/// Version reads and writes go to a DefaultMasterContext created for this object
				/// alone.
				/// </summary>
				private DefaultMasterContext _defaultContext;

				public _DebugMasterContext()
				{
					_defaultContext = new DefaultMasterContext();
				}

				public string Version
				{
					get { return _defaultContext.Version; }
					set { _defaultContext.Version = value; }
				}

				/// <summary>
				/// Names the 27 master types passed to HeapManager's master job. A new array is
				/// built on each read.
				/// </summary>
				public IEnumerable<string> Keys
				{
					get
					{
						return new string[]
						{
							"Mana.Dao.MasterData.AllianceMaster",
							"Mana.Dao.MasterData.BattleBackgroundMaster",
							"Mana.Dao.MasterData.CardMaster",
							"Mana.Dao.MasterData.CardStatusMaster",
							"Mana.Dao.MasterData.CardTribeMaster",
							"Mana.Dao.MasterData.CpuBattleMaster",
							"Mana.Dao.MasterData.CpuFeatureMaster",
							"Mana.Dao.MasterData.CpuManualAIMaster",
							"Mana.Dao.MasterData.GuardianMaster",
							"Mana.Dao.MasterData.InitCardPossessionMaster",
							"Mana.Dao.MasterData.InitDeckMaster",
							"Mana.Dao.MasterData.InitMissionMaster",
							"Mana.Dao.MasterData.InitTitleMaster",
							"Mana.Dao.MasterData.MissionMaster",
							"Mana.Dao.MasterData.RankMatchMaster",
							"Mana.Dao.MasterData.RankMatchRewardMaster",
							"Mana.Dao.MasterData.SkillAnimationMaster",
							"Mana.Dao.MasterData.SkillKeywordMaster",
							"Mana.Dao.MasterData.SkillMaster",
							"Mana.Dao.MasterData.SkillTargetMaster",
							"Mana.Dao.MasterData.StatusAnimationMaster",
							"Mana.Dao.MasterData.TitleMaster",
							"Mana.Dao.MasterData.TutorialBattleAnimationMaster",
							"Mana.Dao.MasterData.UILocalizationMaster",
							"Mana.Dao.MasterData.VariousMaster",
							"Mana.Dao.MasterData.InitPlacementMaster",
							"Mana.Dao.MasterData.RankMatchRewardIdDesignMaster"
							// マスター追加時は、ここにタイピング量を増やして！
						};
					}
				}
			}

			/// <summary>
			/// Loads common sound for the current localization language. It runs only when
			/// isSoundOn in Debug_LaunchFromEditorProcess is true.
			/// </summary>
			private IObservable<Unit> Debug_LoadCommonSound()
			{
				return new LoadCommonSoundService(GameSingleton<LocalizationManager>.Instance.Language).Execute();
			}
		}
	}
}
