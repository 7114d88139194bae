using System.Collections.Generic;
using System.IO;
using Mana.Framework.AssetDownload;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.Login.Process;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Title;
using Mana.GameComponent.Title.Container;
using Mana.GameComponent.Title.Controller;
using Mana.GameComponent.Title.Modal;
using Mana.Tests.Deck;
using Mana.Scene;
using TeldaRel.AssetBundle;
using TeldaRel.RawAsset;
using UniRx;
using UnityEngine;
using Mana.Start;
using Xunit;

namespace Mana.Tests.Framework
{
    /// <summary>
    /// The title scene: its root quits at the genuine check; behind the check, the steps its root and
    /// states take (login over the server stand-in, the title states and transition: terms, asset download,
    /// master data, into the main menu).
    /// </summary>
    public class TitleTests
    {
        private static readonly string s_resources = _MakeResources();

        /// <summary>The game's text table (Resources/Texts/&lt;language&gt;.json), which LocalizationManager needs to start.</summary>
        private static string _MakeResources()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mana-title-test-resources", "Texts");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Japanese.json"), "{\"LOADING_STATUS_LOGIN\": \"ログイン中\"}");
            File.WriteAllText(Path.Combine(dir, "English.json"), "{\"LOADING_STATUS_LOGIN\": \"Logging in\"}");
            return Path.GetDirectoryName(dir);
        }

        internal static void NewStart()
        {
            Resources.RootPath = s_resources;
            EngineLoop.Reset();
            SakashoServer.Reset();
            PlayerPrefs.DeleteKey(GetOrCreatePlayerDataProcess.PLAYER_ID_KEY);
            PlayerPrefs.DeleteKey("TermsOfAgree_" + GameSingleton<LocalizationManager>.Instance.Language);
        }

        /// <summary>
        /// The title scene as its scene file holds it: the root (with TitleRoot unless the test plays the
        /// root's part itself), and the state machine with the title's states.
        /// </summary>
        internal static ManaStateMachine BuildTitleScene(bool withTitleRoot)
        {
            GameObject root = new GameObject("TitleRoot");
            GameObject machine = new GameObject("StateMachine");
            machine.transform.SetParent(root.transform);
            ManaStateMachine stateMachine = machine.AddComponent<ManaStateMachine>();
            machine.AddComponent<TitleStateInit>();
            machine.AddComponent<TitleStateMain>();
            if (withTitleRoot)
            {
                root.AddComponent<TitleRoot>();
            }
            return stateMachine;
        }

        internal static T Wait<T>(IObservable<T> observable, int maxFrames = 100)
        {
            T result = default(T);
            System.Exception error = null;
            bool done = false;
            observable.Subscribe(value => result = value, e => { error = e; done = true; }, () => done = true);
            EngineLoop.RunUntil(() => done, maxFrames);
            Assert.True(done, "the observable did not end" + (EngineLoop.Exceptions.Count > 0 ? ": " + EngineLoop.Exceptions[0] : string.Empty));
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        [Fact]
        public void TitleRoot_GenuineCheck_QuitsInTheFirstFrameAndEntersNoState()
        {
            NewStart();
            ManaStateMachine stateMachine = BuildTitleScene(true);

            int frames = EngineLoop.RunFrames(30);

            Assert.True(Application.QuitRequested);
            Assert.Equal(1, frames);
            Assert.Null(stateMachine.CurrentState);
        }

        [Fact]
        public void LoginChain_SignsInLoadsPlayerDataAndKeepsThePlayerForTheNextStart()
        {
            NewStart();
            List<string> statuses = new List<string>();
            GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressAsObservable.Subscribe(s => statuses.Add(s.TextKey));

            Wait(Observable.ReturnUnit().UsingConnectingOverlayWith(_ =>
                GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter)));

            int playerId = GameSingleton<LoginManager>.Instance.LoginPlayerId;
            Assert.True(playerId > 0);
            Assert.Equal((uint)playerId, SakashoLoginSetting.PlayerId);
            Assert.True(GameSingleton<LoginManager>.Instance.IsLoggedIn);
            Assert.Equal(new[] { "LOADING_STATUS_LOGIN", "LOADING_STATUS_GET_DATA" }, statuses);

            // The next start of the game on this device signs in as the same player.
            EngineLoop.Reset();
            Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            Assert.Equal(playerId, GameSingleton<LoginManager>.Instance.LoginPlayerId);
        }

        /// <summary>
        /// The raw asset server the master data is read from: each text table of the master context (empty
        /// here, as a table with no rows) in the language's variant, and the index naming them, scrambled with
        /// the game's key as the server keeps them.
        /// </summary>
        private static void _MakeRawAssetServer(string folder, string variant)
        {
            Crypter crypter = new Crypter(RawAssetSettings.Key);
            Directory.CreateDirectory(folder);
            Dictionary<string, object> index = new Dictionary<string, object>();
            Mana.MasterContext.DefaultMasterContext context = new Mana.MasterContext.DefaultMasterContext();
            foreach (System.Reflection.PropertyInfo property in typeof(Mana.MasterContext.DefaultMasterContext).GetProperties())
            {
                object accessor = property.GetIndexParameters().Length == 0 ? property.GetValue(context) : null;
                for (System.Type t = accessor == null ? null : accessor.GetType(); t != null; t = t.BaseType)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MIDEFEN.Repository.FlatBuffersAccessorBase<,,>))
                    {
                        string table = t.GetGenericArguments()[0].Name;
                        FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(64);
                        builder.StartObject(1);
                        builder.Finish(builder.EndObject());
                        string fileName = table.ToLowerInvariant() + "_" + variant;
                        File.WriteAllBytes(Path.Combine(folder, fileName), crypter.Encrypt(builder.SizedByteArray()));
                        index[RawAssetIndex.Key(table, variant)] = fileName;
                    }
                }
            }
            File.WriteAllBytes(Path.Combine(folder, RawAssetSettings.IndexName), crypter.Encrypt(System.Text.Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(index))));
        }

        /// <summary>
        /// The title scene's controllers as the scene file holds them: the scene controller with its
        /// purchase, transition and device migration controllers, the title and download screens, and the
        /// modal windows the transition asks its window manager for.
        /// </summary>
        internal static TitleSceneController BuildTitleSceneController(Transform root)
        {
            SceneWiring wiring = new SceneWiring()
                .Prefab("SNSMigrateController._deviceMigrateSNSListModalWindowPrefab", typeof(DeviceMigrateSNSModalWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationReleaseModalWindowPrefab", typeof(SNSUnLinkConfirmWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationConfirmModalWindowPrefab", typeof(DeviceMigrateSNSConfirmWindow));
            wiring.Override("ModalWindowManager._modalWindowPrefabList", owner => new List<GameObject>
            {
                wiring.BuildPrefab(typeof(TitleSupportModalWindow)),
                wiring.BuildPrefab(typeof(TermsOfServiceConfirmModalWindow)),
                wiring.BuildPrefab(typeof(AssetDownloadConfirmModalWindow)),
                wiring.BuildPrefab(typeof(AssetDownloadOutOfDiskModalWindow)),
                wiring.BuildPrefab(typeof(DeleteCacheConfirmModalWindow)),
                wiring.BuildPrefab(typeof(DeleteCacheCompleteModalWindow))
            });
            return wiring.Build<TitleSceneController>("TitleSceneController", root);
        }

        [Fact]
        public void BehindTheCheck_TitleStatesLeadThroughTermsAndAssetDownloadIntoTheMainMenu()
        {
            NewStart();
            string server = Path.Combine(Path.GetTempPath(), "mana-title-test-server-" + System.Guid.NewGuid().ToString("N"));
            string cache = server + "-cache";
            AssetBundleSetting.ServerFolder = server;
            AssetBundleIndexInfo.CacheBasePath = cache;
            Directory.CreateDirectory(Path.Combine(server, "Common"));
            File.WriteAllBytes(Path.Combine(server, "Common", "title.bundle"), new byte[300]);
            File.WriteAllBytes(Path.Combine(server, "Common", "font.bundle"), new byte[200]);
            string rawServer = server + "-raw";
            RawAssetSettings.ServerFolder = rawServer;
            RawAssetSettings.StorageFolder = server + "-raw-storage";
            _MakeRawAssetServer(rawServer, LocalizationManager.GetLanguageString(GameSingleton<LocalizationManager>.Instance.Language));
            List<string> loadedScenes = new List<string>();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name => loadedScenes.Add(name);
            try
            {
                ManaStateMachine stateMachine = BuildTitleScene(false);
                TitleSceneController sceneController = BuildTitleSceneController(stateMachine.transform.parent);
                TitleTransitionController transition = sceneController.GetComponentInChildren<TitleTransitionController>(true);
                List<string> steps = new List<string>();
                transition.onStepChanged += steps.Add;

                // What TitleRoot does after the check: log in, then the language for downloads and the state
                // machine, into "init".
                Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
                GameSingleton<AssetDownloadManager>.Instance.SetLanguage(GameSingleton<LocalizationManager>.Instance.Language);
                stateMachine.Initialize();
                Assert.True(stateMachine.Goto("init"));

                // The init state sets the scene controller up (the title screen with the player's id) and goes on
                // to "main".
                EngineLoop.RunUntil(() => stateMachine.IsInState("main"), 30);
                Assert.True(stateMachine.IsInState("main"));
                Assert.Equal("title", transition.CurrentStep);
                Assert.NotNull(sceneController.PurchaseController);

                // Start: the terms are not agreed to yet, so they are asked first; no sends the player back.
                TitleContainer title = sceneController.GetComponentInChildren<TitleContainer>(true);
                title.OnStartButtonClicked();
                Assert.Equal("terms", transition.CurrentStep);
                TermsOfServiceConfirmModalWindow terms = sceneController.GetComponentInChildren<TermsOfServiceConfirmModalWindow>(true);
                terms.OnNoClicked();
                Assert.Equal("title", transition.CurrentStep);
                Assert.False(GameSingleton<LocalizationManager>.Instance.IsAgreedTermsOfService());

                // Start again, agree: the asset download check finds the title bundle missing and asks.
                title.OnStartButtonClicked();
                terms.OnYesClicked();
                Assert.True(GameSingleton<LocalizationManager>.Instance.IsAgreedTermsOfService());
                EngineLoop.RunUntil(() => transition.CurrentStep == "asset download confirm", 30);
                Assert.Equal("asset download confirm", transition.CurrentStep);

                // Download, then the master data, then the main menu.
                AssetDownloadConfirmModalWindow confirm = sceneController.GetComponentInChildren<AssetDownloadConfirmModalWindow>(true);
                List<AssetDownloadManager.DownloadCondition> conditions = new List<AssetDownloadManager.DownloadCondition>();
                GameSingleton<AssetDownloadManager>.Instance.ConditionAsObservable.Subscribe(conditions.Add);
                confirm.OnYesClicked();
                EngineLoop.RunUntil(() => loadedScenes.Count > 0, 300);
                Assert.True(EngineLoop.Exceptions.Count == 0, EngineLoop.Exceptions.Count > 0 ? EngineLoop.Exceptions[0].ToString() : string.Empty);
                Assert.Equal(new[] { "title", "terms", "title", "terms", "asset download check", "asset download confirm", "asset download", "master data", "main menu" }, steps);
                Assert.Equal(new[] { "MainMenuScene" }, loadedScenes);
                Assert.True(conditions[conditions.Count - 1].Completed);
                Assert.Equal(500ul, conditions[conditions.Count - 1].TotalDownloadedAssetBundleBytes);
                Assert.False(Wait(GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All))).IsRequiredDownload);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                UnityEngine.SceneManagement.SceneManager.SceneLoader = null;
                Directory.Delete(server, true);
                Directory.Delete(rawServer, true);
                if (Directory.Exists(RawAssetSettings.StorageFolder))
                {
                    Directory.Delete(RawAssetSettings.StorageFolder, true);
                }
                if (Directory.Exists(cache))
                {
                    Directory.Delete(cache, true);
                }
            }
        }
    }
}
