using System.Collections.Generic;
using System.IO;
using Mana.Framework.AssetDownload;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.Framework.Login.Process;
using Mana.Framework.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Title;
using Mana.Scene;
using TeldaRel.AssetBundle;
using UniRx;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Framework
{
    /// <summary>
    /// The title scene: its root quits at the genuine check; behind the check, the steps its root and
    /// states take (login over the server stand-in, the asset download check, the state machine).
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

        private static void NewStart()
        {
            Resources.RootPath = s_resources;
            EngineLoop.Reset();
            SakashoServer.Reset();
            PlayerPrefs.DeleteKey(GetOrCreatePlayerDataProcess.PLAYER_ID_KEY);
        }

        /// <summary>
        /// The title scene as its scene file holds it: the root (with TitleRoot unless the test plays the
        /// root's part itself), and the state machine with the title's states.
        /// </summary>
        private static ManaStateMachine BuildTitleScene(bool withTitleRoot)
        {
            GameObject root = new GameObject("TitleRoot");
            GameObject machine = new GameObject("StateMachine");
            machine.transform.SetParent(root.transform);
            ManaStateMachine stateMachine = machine.AddComponent<ManaStateMachine>();
            machine.AddComponent<TitleStateMain>();
            if (withTitleRoot)
            {
                root.AddComponent<TitleRoot>();
            }
            return stateMachine;
        }

        private static T Wait<T>(IObservable<T> observable, int maxFrames = 100)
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

        [Fact]
        public void BehindTheCheck_AssetDownloadCheckThenStateMachineEntersMain()
        {
            NewStart();
            string server = Path.Combine(Path.GetTempPath(), "mana-title-test-server-" + System.Guid.NewGuid().ToString("N"));
            string cache = server + "-cache";
            AssetBundleSetting.ServerFolder = server;
            AssetBundleIndexInfo.CacheBasePath = cache;
            Directory.CreateDirectory(Path.Combine(server, "Common"));
            File.WriteAllBytes(Path.Combine(server, "Common", "title.bundle"), new byte[300]);
            File.WriteAllBytes(Path.Combine(server, "Common", "font.bundle"), new byte[200]);
            try
            {
                ManaStateMachine stateMachine = BuildTitleScene(false);
                string[] all = AssetDownloadGroupDefinition.GetAssetGroupStrings(AssetDownloadGroupDefinition.AssetGroups.All);

                // What TitleRoot does after the check: log in, then the language for downloads and the state machine.
                Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
                GameSingleton<AssetDownloadManager>.Instance.SetLanguage(GameSingleton<LocalizationManager>.Instance.Language);
                stateMachine.Initialize();
                Assert.False(stateMachine.Goto("no-such-state"));

                // The asset download check: two bundles missing, 500 bytes, then downloaded with progress.
                AssetDownloadCheckResult check = Wait(GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(all));
                Assert.True(check.IsRequiredDownload);
                Assert.Equal(500ul, check.AssetProgress.TotalBytes);
                List<AssetDownloadManager.DownloadCondition> conditions = new List<AssetDownloadManager.DownloadCondition>();
                GameSingleton<AssetDownloadManager>.Instance.ConditionAsObservable.Subscribe(conditions.Add);
                Wait(GameSingleton<AssetDownloadManager>.Instance.StartDownload(all));
                Assert.True(conditions[conditions.Count - 1].Completed);
                Assert.Equal(500ul, conditions[conditions.Count - 1].TotalDownloadedAssetBundleBytes);
                Assert.False(Wait(GameSingleton<AssetDownloadManager>.Instance.IsRequiredDownload(all)).IsRequiredDownload);

                // The title's main state begins; its coroutine starts after the state machine's short delay.
                Assert.True(stateMachine.Goto("main"));
                EngineLoop.RunFrames(3);
                Assert.True(stateMachine.IsInState("main"));
                Assert.False(Application.QuitRequested);
            }
            finally
            {
                Directory.Delete(server, true);
                if (Directory.Exists(cache))
                {
                    Directory.Delete(cache, true);
                }
            }
        }
    }
}
