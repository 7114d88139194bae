using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.AssetDownload;
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Gacha.Controller;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.Scenario.Controller;
using Mana.GameComponent.Title.Container;
using Mana.GameComponent.Title.Controller;
using Mana.GameComponent.Title.Modal;
using Mana.GameComponent.Tutorial;
using Mana.Repository.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.Service.Deck;
using Mana.Start;
using Mana.Tests.Battle;
using Mana.Tests.Services;
using TeldaRel.AssetBundle;
using TeldaRel.RawAsset;
using UniRx;
using UnityEngine;
using Xunit;
using static Mana.Tests.MasterRows;

namespace Mana.Tests.Framework
{
    /// <summary>
    /// The title scene as the start builds it: its root quits at the genuine check; behind the check, the test plays
    /// the root's part (the login over the server stand-in, then the state machine) and the title's states and
    /// transition lead through terms, asset download, master data, first data and missions into the main menu.
    /// </summary>
    public class TitleTests : System.IDisposable
    {
        public TitleTests()
        {
            Program.UseResources();
            ServerSession.NewStart();
            PlayerPrefs.DeleteKey("TermsOfAgree_" + GameSingleton<LocalizationManager>.Instance.Language);
            // A player who has finished the first-play tutorial (the title goes on to the main menu).
            PlayerPrefs.SetInt("TUTORIAL_STEP", TutorialManager.COMPLETED_TUTORIAL_STEP);
            // The asset bundle server (its default folder): empty unless a test puts bundles there; the device has none.
            _DeleteAssetFolders();
            Directory.CreateDirectory(Path.Combine(AssetBundleSetting.ServerFolder, "Common"));
        }

        public void Dispose()
        {
            UnityEngine.SceneManagement.SceneManager.SceneLoader = null;
            Program.DebugMenu = false;
            Mana.Service.Sakasho.Payment.SakashoGetProductsProcess.ResetProcessCache();
            PresentBoxController.ResetFetchedResultCache();
            _DeleteAssetFolders();
        }

        private static void _DeleteAssetFolders()
        {
            foreach (string folder in new[] { AssetBundleSetting.ServerFolder, AssetBundleIndexInfo.CacheBasePath }.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The title scene as the start builds it, with the test in its root's part behind the genuine check: log
        /// in, the language for downloads, and the state machine into "init", which sets the scene up and goes on to "main".
        /// </summary>
        internal static TitleTransitionController StartTitleBehindTheCheck(out TitleContainer title)
        {
            GameObject root = Program.BuildScene("Title", withRoot: false);
            ManaStateMachine stateMachine = root.GetComponentInChildren<ManaStateMachine>();
            ServerSession.Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            GameSingleton<AssetDownloadManager>.Instance.SetLanguage(GameSingleton<LocalizationManager>.Instance.Language);
            stateMachine.Initialize();
            Assert.True(stateMachine.Goto("init"));
            EngineLoop.RunUntil(() => stateMachine.IsInState("main"), 30);
            Assert.True(stateMachine.IsInState("main"), EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : "the title did not reach main");
            title = root.GetComponentInChildren<TitleContainer>(true);
            return root.GetComponentInChildren<TitleTransitionController>(true);
        }

        [Fact]
        public void TitleRoot_GenuineCheck_QuitsInTheFirstFrameAndEntersNoState()
        {
            GameObject root = Program.BuildScene("Title");

            int frames = EngineLoop.RunFrames(30);

            Assert.True(Application.QuitRequested);
            Assert.Equal(1, frames);
            Assert.Null(root.GetComponentInChildren<ManaStateMachine>().CurrentState);
        }

        [Fact]
        public void LoginChain_SignsInLoadsPlayerDataAndTheGemBalance_KeepsThePlayerForTheNextStart()
        {
            List<string> statuses = new List<string>();
            GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressAsObservable.Subscribe(s => statuses.Add(s.TextKey));
            SakashoServer.Balances[100] = 30;

            ServerSession.Wait(Observable.ReturnUnit().UsingConnectingOverlayWith(_ =>
                GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter)));

            int playerId = GameSingleton<LoginManager>.Instance.LoginPlayerId;
            Assert.True(playerId > 0);
            Assert.Equal((uint)playerId, SakashoLoginSetting.PlayerId);
            Assert.True(GameSingleton<LoginManager>.Instance.IsLoggedIn);
            Assert.Equal(new[] { "LOADING_STATUS_LOGIN", "LOADING_STATUS_GET_DATA", "LOADING_STATUS_GET_DATA" }, statuses);
            Assert.Equal(30, new UserVirtualCurrencyRepository().Get(100u).Balance);

            // The next start of the game on this device signs in as the same player.
            EngineLoop.Reset();
            ServerSession.Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            Assert.Equal(playerId, GameSingleton<LoginManager>.Instance.LoginPlayerId);
        }

        /// <summary>
        /// The master tables of a new player's start: the services' card pool with the initial profile title, deck,
        /// cards and missions, and what the main menu's landing reads (a rank match on now, its rank, the various keys).
        /// </summary>
        private static List<TeldaRel.Transaction.Dao> NewPlayerMasters()
        {
            var now = System.DateTime.Now;
            List<TeldaRel.Transaction.Dao> masters = ServicesMasterData.Tables();
            masters.Add(new RankMaster(new ArrayList
            {
                Row(("ID", 115L), ("NextRankId", 114L), ("PreviousRankId", 0L), ("StarBaseNum", 2L), ("NextInitRankId", 115L), ("NextInitStarNum", 0L)),
            }));
            masters.Add(new RankMatchMaster(new ArrayList
            {
                Row(("ID", 20001L), ("UniqueKey", "rank_match_20001"), ("StartTime", now.AddDays(-1).ToString("yyyy/MM/dd HH:mm:ss")), ("EndTime", now.AddDays(30).ToString("yyyy/MM/dd HH:mm:ss"))),
            }));
            masters.Add(new VariousMaster(new ArrayList
            {
                Row(("ID", 1L), ("Key", "STOP_BONUS_STAR_RANK_ID"), ("Value", "100")),
                Row(("ID", 2L), ("Key", "RANK_MATCH_EXCLUDED_MATCHED_USER_NUM"), ("Value", "10")),
                Row(("ID", 3L), ("Key", "EVENT_MATCH_REWARD_EXTENSION_TIME"), ("Value", "0")),
                Row(("ID", 4L), ("Key", "MAIN_MENU_BANNER_BEGINNER_CHECK_WORLD_IDS_CSV"), ("Value", "")),
            }));
            return masters;
        }

        [Fact]
        public void BehindTheCheck_TermsDownloadAndMasterData_NewPlayerLandsInTheMainMenuWithTheInitialData()
        {
            File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, "Common", "title.bundle"), new byte[300]);
            File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, "Common", "font.bundle"), new byte[200]);
            ServerSession.GiveMasters(NewPlayerMasters());
            SakashoServer.Balances[100] = 30;
            List<string> loadedScenes = new List<string>();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name =>
            {
                loadedScenes.Add(name);
                Program.BuildScene(name);
            };
            // A player who has seen the heads-up notice.
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);

            TitleContainer title;
            TitleTransitionController transition = StartTitleBehindTheCheck(out title);
            List<string> steps = new List<string>();
            transition.onStepChanged += steps.Add;

            // Start: the terms are not agreed to yet, so they are asked first; no sends the player back.
            title.OnStartButtonClicked();
            TermsOfServiceConfirmModalWindow terms = transition.GetComponentInChildren<TermsOfServiceConfirmModalWindow>(true);
            terms.OnNoClicked();
            Assert.Equal("title", transition.CurrentStep);
            Assert.False(GameSingleton<LocalizationManager>.Instance.IsAgreedTermsOfService());

            // Start again, agree: the asset download check finds the title bundle missing and asks; yes downloads,
            // then the master data, the new player's first data and missions, and the main menu.
            title.OnStartButtonClicked();
            terms.OnYesClicked();
            EngineLoop.RunUntil(() => transition.CurrentStep == "asset download confirm", 30);
            transition.GetComponentInChildren<AssetDownloadConfirmModalWindow>(true).OnYesClicked();
            EngineLoop.RunUntil(() => loadedScenes.Count > 0, 300);
            Assert.Equal(new[] { "terms", "title", "terms", "asset download check", "asset download confirm", "asset download", "master data", "main menu" }, steps);
            Assert.Equal(new[] { "MainMenuScene" }, loadedScenes);

            // The main menu lands (MenuRoot's start and the landing checks) with what the init masters give.
            MainMenuTransitionController menu = null;
            System.Func<bool> landed = () => (menu = UnityEngine.Object.FindObjectOfType<MainMenuTransitionController>()) != null
                && Menu.MenuScene.Get<object>(menu, "_rootController") != null && Menu.MenuScene.Get<object>(menu, "_currentState").ToString() == "Default";
            EngineLoop.RunUntil(landed, 120);
            Assert.True(landed(), EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : "the main menu did not land");
            Assert.Empty(EngineLoop.Exceptions);
            var profile = new Mana.Service.UserProfileService().CreateCurrentUserProfile();
            Assert.Equal((uint)GameSingleton<LoginManager>.Instance.LoginPlayerId, profile.UserProfileModel.SakashoUserId);
            Assert.Equal(1u, profile.CurrentTitleModel.ID);
            Assert.Equal(new uint[] { BattleMasterData.Soldier, BattleMasterData.Soldier, BattleMasterData.Giant }, new DeckService().CreateAllUserDeckList().Single().CardIdList);
            Assert.Equal(2, new UserCardPossessionRepository().CreateByCardId(BattleMasterData.Soldier).Num);
            Assert.Equal(new[] { ServicesMasterData.DeckSaveMissionId }, GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.Select(mission => mission.MissionID).ToArray());
            Assert.Equal(30, new UserVirtualCurrencyRepository().Get(100u).Balance);
            // The audio channels the player settings set volumes on.
            Assert.NotNull(GameSingleton<Mana.Framework.Audio.AudioSystem>.Instance.BgmChannel);
            // Saved on the server: what the next start reads.
            ServerSession.LoadPlayerData();
            Assert.Single(new UserProfileRepository().CreateAll());
        }

        [Fact]
        public void NewPlayer_FirstPlayTutorialFromTheTitle_ScenarioBattleNameInput_MainMenu_NextStartDownloadsTheRest_SkipFromTheDebugMenu()
        {
            foreach (string bundle in new[] { "Movie/Opening/opening.bundle", "Common/title.bundle", "Tutorial/navi.bundle" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(AssetBundleSetting.ServerFolder, bundle)));
                File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, bundle), new byte[100]);
            }
            GameSingleton<TutorialManager>.Instance.ResetTutorialData();
            PlayerPrefs.DeleteKey("HAS_MOVIE_WATCHED");
            GameSingleton<LocalizationManager>.Instance.SetAgreedTermsOfServiceTime(System.DateTime.UtcNow.ToString("o"));
            List<TeldaRel.Transaction.Dao> masters = NewPlayerMasters();
            masters.Add(new TutorialTransitionMaster(new ArrayList
            {
                Row(("ID", 1L), ("Order", 0L), ("SceneType", 2L), ("ParamId1", 9001L)),
                Row(("ID", 2L), ("Order", 1L), ("SceneType", 1L), ("ParamId1", 9002L), ("ParamText1", "Tutorial"), ("ParamText2", "First battle")),
                Row(("ID", 3L), ("Order", 2L), ("SceneType", 3L), ("ParamId1", 0L)),
            }));
            masters.Add(new ScenarioAnimationMaster(new ArrayList
            {
                Row(("ID", 1L), ("AnimationId", 9001L), ("GroupId", 1L), ("StartFrameNum", 0L), ("EventType", (long)Mana.Model.Scenario.ScenarioEventType.BGM),
                    ("PrefabName", ""), ("AnimationName", ""), ("CommandType", 0L), ("VoiceFile", ""), ("SoundFile", "bgm_story_1")),
            }));
            masters.Add(new CpuBattleMaster(new ArrayList
            {
                Row(("ID", 9002L), ("PlayerHp", 20L), ("EnemyHp", 4L), ("AILogicType", 0L), ("AILogicId", 0L),
                    ("EnemyCardIds", new ArrayList(Enumerable.Repeat((object)(long)BattleMasterData.Soldier, 10).ToList())), ("EnemyGuardianId", (long)BattleMasterData.GuardianId),
                    ("PlayerCardIds", new ArrayList(Enumerable.Repeat((object)(long)BattleMasterData.Giant, 10).ToList())), ("PlayerGuardianId", (long)BattleMasterData.GuardianId),
                    ("OptionalEnemyName", ""), ("OptionalEnemyAllianceId", 0L), ("IsPlayerDeckShuffle", false), ("IsEnemyDeckShuffle", false), ("IsFirstAttacker", true),
                    ("HasTimeLimit", false), ("HasMulligan", true), ("HasMenu", true), ("HasGuardianChat", false), ("BackgroundId", 1L)),
            }));
            // The bonus card of the side attacking second (a spell of the guardian power's one damage).
            masters.Add(new CardStatusMaster(new ArrayList(masters.OfType<CardStatusMaster>().Single().ToDict().Values.Cast<object>().Append(Row(("ID", 171104L), ("AllianceId", 1L),
                ("Rarity", 1L), ("MaxNumInDeck", 3L), ("Power", 0L), ("Toughness", 0L), ("Cost", 0L), ("Element", 0L), ("CardType", (long)Mana.Model.Card.CardType.Sorcery), ("TribeId", 1L), ("SkillId1", 5002L))).ToList())));
            masters.Add(new CardMaster(new ArrayList(masters.OfType<CardMaster>().Single().ToDict().Values.Cast<object>()
                .Append(Row(("ID", (long)Mana.Tests.BattleScene.BattleScene.BonusCardId), ("CardStatusId", 171104L), ("IsGolden", false), ("ReleaseDate", "2017/01/01 00:00:00"))).ToList())));
            masters.Add(new InitPlacementMaster(new ArrayList()));
            masters.Add(new BattleBackgroundMaster(new ArrayList { Row(("ID", 1L), ("BackgroundId", 1L), ("BgmName", "bgm_battle"), ("IsRandomAvailable", false)) }));
            ServerSession.GiveMasters(masters);
            // The battle's tutorial: the CPU battle's animation rows, shown when its opening's background has scrolled.
            Menu.ScreenTutorial.Give(9002, Mana.Model.Tutorial.TutorialEventTrigger.BattleEndBackgroundScroll);
            List<string> loadedScenes = new List<string>();
            System.Action<string> loader = name =>
            {
                loadedScenes.Add(name);
                Program.BuildScene(name);
            };
            UnityEngine.SceneManagement.SceneManager.SceneLoader = loader;
            List<string> movies = new List<string>();
            System.Action watch = () =>
            {
                if (TeldaRel.MoviePlayer.MoviePlayerPlugin.PlayingPath != null && movies.LastOrDefault() != TeldaRel.MoviePlayer.MoviePlayerPlugin.PlayingPath)
                {
                    movies.Add(TeldaRel.MoviePlayer.MoviePlayerPlugin.PlayingPath);
                }
            };
            EngineLoop.AfterUpdate += watch;

            // The title: the pre-tutorial groups downloaded with the opening movie, then the master data, the first data
            // and the tutorial's first step, the scenario.
            System.Action startAndDownload = () =>
            {
                TitleContainer title;
                TitleTransitionController transition = StartTitleBehindTheCheck(out title);
                title.OnStartButtonClicked();
                EngineLoop.RunUntil(() => transition.CurrentStep == "asset download confirm", 30);
                transition.GetComponentInChildren<AssetDownloadConfirmModalWindow>(true).OnYesClicked();
                EngineLoop.RunUntil(() => loadedScenes.Count > 0, 300);
                Assert.True(loadedScenes.Count > 0, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : transition.CurrentStep);
            };
            startAndDownload();
            Assert.Equal(new[] { "ScenarioScene" }, loadedScenes);
            Assert.Single(movies);
            Assert.True(File.Exists(Path.Combine(AssetBundleIndexInfo.CacheBasePath, "Tutorial", "navi.bundle")));

            // The scenario played to its end leads to the battle.
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ScenarioSceneController>() != null, 100);
            ScenarioSceneController scenario = UnityEngine.Object.FindObjectOfType<ScenarioSceneController>();
            EngineLoop.RunFrames(5);
            for (int i = 0; i < 5 && loadedScenes.Count == 1; i++)
            {
                scenario.GetComponentInChildren<Mana.GameComponent.Scenario.UI.Main.HudContainer>(true).ClickScreen();
                EngineLoop.RunFrames(30);
            }
            Assert.True(loadedScenes.Count == 2, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : scenario.ManaStateMachine.CurrentState.StateName);
            Assert.Equal("BattleScene", loadedScenes[1]);
            Assert.Equal(1, GameSingleton<TutorialManager>.Instance.CurrentTutorialStep);

            // The battle played to its result: its description window, then the next step stored on the server and the gacha.
            var battle = Mana.Tests.BattleScene.BattleScene.Find();
            EngineLoop.RunUntil(() => battle.UI.GetTutorialController().IsTutorialDisplaying, 300);
            Menu.ScreenTutorial.TapThrough(battle.UI.GetTutorialController());
            var description = battle.PlayToResult<Mana.GameComponent.Achivement.UI.DescriptionModalWindow>();
            Assert.True(description != null, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : battle.StateName);
            Assert.Equal(new[] { "Tutorial", "First battle" }, new[] { battle.BattleInfo.InitParam.BattleName, battle.BattleInfo.InitParam.BattleSubName });
            UnityEngine.Object.FindObjectOfType<Mana.GameComponent.Common.UI.Modal.AchievedDescriptionWindow>().ClickNextButton();
            EngineLoop.RunUntil(() => loadedScenes.Count == 3, 100);
            Assert.True(loadedScenes.Count == 3, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : "no gacha");
            Assert.Equal("GachaScene", loadedScenes[2]);
            ServerSession.LoadPlayerData();
            Assert.Equal(2, new UserTutorialProgressRepository().CreateByProgressKey(Mana.Service.Tutorial.TutorialProgressService.TUTORIAL_STEP_KEY).ProgressValue);

            // The gacha's name input: a name holding an NG word and an empty one refused, a good one confirmed and saved; the
            // touch after it ends the tutorial in the main menu (the assets are all there).
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<PlayerNameInputModalWindow>() != null, 100);
            PlayerNameInputModalWindow input = UnityEngine.Object.FindObjectOfType<PlayerNameInputModalWindow>();
            Assert.True(input != null && input.IsOpen, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : "no name input");
            UnityEngine.UI.InputField field = Menu.MenuScene.Get<UnityEngine.UI.InputField>(input, "_inputField");
            PlayerNameConfirmModalWindow confirm = UnityEngine.Object.FindObjectOfType<PlayerNameConfirmModalWindow>();
            foreach (string name in new[] { "My BadWord", "", "Mana" })
            {
                field.text = name;
                field.onEndEdit.Invoke(name);
                input.OnOkClicked();
                Assert.Equal(name == "Mana", confirm.IsOpen);
            }
            confirm.OnOkClicked();
            EngineLoop.RunFrames(10);
            Menu.MenuScene.Get<GachaMovieSkip>(UnityEngine.Object.FindObjectOfType<TutorialInputNameController>(), "_gachaMovieSkip").OnClick();
            EngineLoop.RunUntil(() => loadedScenes.Count == 4, 100);
            Assert.True(loadedScenes.Count == 4, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : "no main menu");
            Assert.Equal("MainMenuScene", loadedScenes[3]);
            Assert.True(GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep());
            ServerSession.LoadPlayerData();
            Assert.Equal("Mana", new UserProfileRepository().CreateSingleOrDefault().UserName);
            EngineLoop.RunFrames(60);
            Assert.NotNull(SceneSingleton<MainMenuSceneController>.Instance);
            Assert.Empty(EngineLoop.Exceptions);

            // The next start of the game: the title downloads the rest (no movie) and goes to the main menu, which has its
            // debug menu; there the tutorial reset and skipped is finished again, under a name of the skip's.
            Directory.CreateDirectory(Path.Combine(AssetBundleSetting.ServerFolder, "Card"));
            File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, "Card", "cards.bundle"), new byte[100]);
            EngineLoop.Reset();
            EngineLoop.AfterUpdate += watch;
            loadedScenes.Clear();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = loader;
            Program.DebugMenu = true;
            startAndDownload();
            Assert.Equal(new[] { "MainMenuScene" }, loadedScenes);
            Assert.True(File.Exists(Path.Combine(AssetBundleIndexInfo.CacheBasePath, "Card", "cards.bundle")));
            Assert.Single(movies);
            EngineLoop.RunFrames(60);
            var debugMenu = UnityEngine.Object.FindObjectOfType<Mana.GameComponent.ManaDebug.DebugMenu.SceneDebug>();
            Mana.Tests.Debug.DebugMenuTaps.Tap(debugMenu, "Reset\nTutorial");
            Assert.False(GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep());
            Mana.Tests.Debug.DebugMenuTaps.Tap(debugMenu, "Skip\nTutorial");
            EngineLoop.RunUntil(() => loadedScenes.Count == 2, 100);
            Assert.Equal(new[] { "MainMenuScene", "MainMenuScene" }, loadedScenes);
            Assert.True(GameSingleton<TutorialManager>.Instance.IsCompletedAllTutorialStep());
            ServerSession.LoadPlayerData();
            Assert.Equal("skip" + GameSingleton<LoginManager>.Instance.LoginPlayerId, new UserProfileRepository().CreateSingleOrDefault().UserName);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void MasterDataStep_RawAssetIndexMissing_RetryDialogOpens_RetryAfterItIsBackGoesOn()
        {
            ServerSession.GiveMasters(ServicesMasterData.Tables());
            GameSingleton<LocalizationManager>.Instance.SetAgreedTermsOfServiceTime(System.DateTime.UtcNow.ToString("o"));
            List<string> loadedScenes = new List<string>();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = loadedScenes.Add;
            // A new device reads the raw assets first; the server lacks their index for now.
            string index = Path.Combine(RawAssetSettings.ServerFolder, RawAssetSettings.IndexName);
            File.Move(index, index + ".away");
            try
            {
                TitleContainer title;
                TitleTransitionController transition = StartTitleBehindTheCheck(out title);
                title.OnStartButtonClicked();
                EngineLoop.RunFrames(30);

                Assert.Equal("master data", transition.CurrentStep);
                DefaultExceptionModalWindow dialog = UnityEngine.Object.FindObjectOfType<DefaultExceptionModalWindow>();
                Assert.NotNull(dialog);
                Assert.True(dialog.IsOpen);
                Assert.Empty(loadedScenes);

                // The index is back; the player taps retry and the title goes on into the main menu.
                File.Move(index + ".away", index);
                Menu.MenuScene.Get<UnityEngine.UI.Button>(dialog, "_retryOnlyButton").onClick.Invoke();
                EngineLoop.RunUntil(() => loadedScenes.Count > 0, 100);
                Assert.Equal(new[] { "MainMenuScene" }, loadedScenes);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                if (File.Exists(index + ".away"))
                {
                    File.Move(index + ".away", index);
                }
            }
        }

        [Fact]
        public void SupportWindow_CacheClearConfirmed_DeletesTheDeviceCacheNotTheServers_TheNextStartAsksForTheDownloadAgain()
        {
            // A device that has agreed to the terms and downloaded the title's bundle.
            File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, "Common", "title.bundle"), new byte[300]);
            ServerSession.Wait(GameSingleton<AssetDownloadManager>.Instance.StartDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All)));
            GameSingleton<LocalizationManager>.Instance.SetAgreedTermsOfServiceTime(System.DateTime.UtcNow.ToString("o"));
            List<string> loadedScenes = new List<string>();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = loadedScenes.Add;
            TitleContainer title;
            TitleTransitionController transition = StartTitleBehindTheCheck(out title);

            // The achievements button: this device signs in to no game platform, and the common window says so.
            title.GetComponentInChildren<PlatformContainer>(true).ClickAchievementButton();
            EngineLoop.RunFrames(5);
            var platformError = transition.GetComponentInChildren<Mana.GameComponent.Common.UI.CommonModalWindow>(true);
            Assert.True(platformError.IsOpen);
            Menu.MenuScene.Get<Mana.GameComponent.Common.UI.UGUICustom.UIGameButton>(platformError, "_okButton").onClick.Invoke();
            EngineLoop.RunFrames(5);
            Assert.False(platformError.IsOpen);

            title.OnSupportButtonClicked();
            TitleSupportModalWindow support = transition.GetComponentInChildren<TitleSupportModalWindow>(true);
            Menu.MenuScene.Get<UnityEngine.UI.Button>(support, "_deleteCacheButton").onClick.Invoke();
            DeleteCacheConfirmModalWindow confirm = transition.GetComponentInChildren<DeleteCacheConfirmModalWindow>(true);
            Assert.True(confirm.IsOpen);
            confirm.OnYesClicked();
            EngineLoop.RunFrames(5);

            // The device's downloads are gone, the servers keep theirs; done goes back to the game's first scene.
            Assert.False(Directory.Exists(AssetBundleIndexInfo.CacheBasePath));
            Assert.True(File.Exists(Path.Combine(RawAssetSettings.ServerFolder, RawAssetSettings.IndexName)));
            DeleteCacheCompleteModalWindow complete = transition.GetComponentInChildren<DeleteCacheCompleteModalWindow>(true);
            Assert.True(complete.IsOpen);
            complete.Confirm();
            Assert.Equal(new[] { "PreProcessScene" }, loadedScenes);
            Assert.Empty(EngineLoop.Exceptions);

            // The title's next start asks for the download again.
            EngineLoop.Reset();
            transition = StartTitleBehindTheCheck(out title);
            title.OnStartButtonClicked();
            EngineLoop.RunUntil(() => transition.CurrentStep == "asset download confirm", 30);
            Assert.Equal("asset download confirm", transition.CurrentStep);
        }
    }
}
