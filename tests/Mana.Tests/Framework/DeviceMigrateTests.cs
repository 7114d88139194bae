using System.Collections.Generic;
using System.IO;
using Mana.Framework.AssetDownload;
using Mana.Framework.GameComponent;
using Mana.Framework.Login;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.Title.Container;
using Mana.GameComponent.Title.Controller;
using Mana.GameComponent.Title.Modal;
using Mana.Tests.Services;
using TeldaRel.AssetBundle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mana.Tests.Framework
{
    /// <summary>
    /// Device migration from the title scene's migrate controller: the old device publishes its code, the new
    /// device enters it (a wrong passphrase is refused with the error window) and then plays as the old player: the
    /// first-play tutorial the old player finished is not played again.
    /// </summary>
    public class DeviceMigrateTests
    {
        private static void _Enter(DeviceMigrateModalWindow window, string playerId, string passPhrase)
        {
            window.transform.Find("_playerIdInputField").GetComponent<InputField>().text = playerId;
            window.transform.Find("_passPhraseInputField").GetComponent<InputField>().text = passPhrase;
        }

        [Fact]
        public void CodeMigration_PublishedCodeMovesThePlayer_WrongPassphraseRefused()
        {
            Mana.Start.Program.UseResources();
            ServerSession.NewPlayer();
            List<string> loadedScenes = new List<string>();
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name => loadedScenes.Add(name);
            try
            {
                // The old device: its player, who has finished the first-play tutorial, publishes the migration code.
                ServerSession.FinishedTutorial();
                int oldPlayerId = GameSingleton<LoginManager>.Instance.LoginPlayerId;
                // The title scene as the start builds it, the test in its root's part behind the genuine check.
                GameObject root = Mana.Start.Program.BuildScene("Title", withRoot: false);
                ManaStateMachine stateMachine = root.GetComponentInChildren<ManaStateMachine>();
                TitleSceneController sceneController = root.GetComponentInChildren<TitleSceneController>(true);
                stateMachine.Initialize();
                stateMachine.Goto("init");
                EngineLoop.RunUntil(() => stateMachine.IsInState("main"), 30);
                // The title's device migration button; "code", then OK on the attention window opens the code window.
                DeviceMigrateController migrate = sceneController.GetComponentInChildren<DeviceMigrateController>(true);
                migrate.ShowModalWindowFromButton();
                migrate.GetComponentInChildren<DeviceMigrateSelectModalWindow>(true).OnClickCode();
                CommonModalWindow attention = migrate.GetComponentInChildren<CommonModalWindow>(true);
                Assert.True(attention.IsOpen);
                Menu.MenuScene.Get<Button>(attention, "_okButton").onClick.Invoke();
                DeviceMigrateModalWindow codeWindow = migrate.GetComponentInChildren<DeviceMigrateModalWindow>(true);
                Assert.True(codeWindow.IsOpen);
                Assert.False(attention.IsOpen);
                EngineLoop.RunFrames(5);
                // The code window's attention button shows it again.
                codeWindow.OnClickViewAttention();
                Assert.True(attention.IsOpen);
                Menu.MenuScene.Get<Button>(attention, "_okButton").onClick.Invoke();
                Assert.False(attention.IsOpen);
                codeWindow.OnClickCodePublish();
                CodePublishModalWindow publish = migrate.GetComponentInChildren<CodePublishModalWindow>(true);
                EngineLoop.RunUntil(() => publish.IsOpen, 30);
                Assert.Equal(oldPlayerId.ToString(), publish.PlayerIdText);
                string passPhrase = publish.PassPhrase;
                Assert.False(string.IsNullOrEmpty(passPhrase));
                // The mail's body holds the id and the passphrase.
                publish.OnClickSendMail();
                string mail = System.Uri.UnescapeDataString(Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
                Assert.Contains(oldPlayerId + "", mail);
                Assert.Contains(passPhrase, mail);

                // The new device (nothing kept on it) signs in as a new player.
                PlayerPrefs.DeleteAll();
                ServerSession.Wait(GameSingleton<LoginManager>.Instance.ExecuteLogin(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
                Assert.NotEqual(oldPlayerId, GameSingleton<LoginManager>.Instance.LoginPlayerId);

                // An id that is no number is not sent; a wrong passphrase is refused by the server.
                CodeInputConfirmModalWindow confirm = migrate.GetComponentInChildren<CodeInputConfirmModalWindow>(true);
                _Enter(codeWindow, "abc", passPhrase);
                Assert.False(codeWindow.OnClickInputConfirm());
                Assert.False(confirm.IsOpen);
                _Enter(codeWindow, oldPlayerId.ToString(), passPhrase + "X");
                Assert.True(codeWindow.OnClickInputConfirm());
                Assert.True(confirm.IsOpen);
                confirm.OnClickYes();
                CodeInputErrorModalWindow error = migrate.GetComponentInChildren<CodeInputErrorModalWindow>(true);
                EngineLoop.RunUntil(() => error.IsOpen, 30);
                Assert.True(error.IsOpen);

                // The right code: done, back to the title, which plays as the old player and goes on to the main menu with
                // no tutorial and no opening movie (the server holds the movie's bundle, downloaded with the rest).
                _Enter(codeWindow, oldPlayerId.ToString(), passPhrase);
                codeWindow.OnClickInputConfirm();
                confirm.OnClickYes();
                CodeInputFinishModalWindow finish = migrate.GetComponentInChildren<CodeInputFinishModalWindow>(true);
                EngineLoop.RunUntil(() => finish.IsOpen, 30);
                Assert.True(finish.IsOpen);
                finish.OnClickOk();
                EngineLoop.RunUntil(() => loadedScenes.Count > 0, 30);
                Assert.Equal(new[] { "TitleScene" }, loadedScenes);
                Directory.CreateDirectory(Path.Combine(AssetBundleSetting.ServerFolder, "Movie", "Opening"));
                File.WriteAllBytes(Path.Combine(AssetBundleSetting.ServerFolder, "Movie", "Opening", "opening.bundle"), new byte[100]);
                GameSingleton<LocalizationManager>.Instance.SetAgreedTermsOfServiceTime(System.DateTime.UtcNow.ToString("o"));
                bool movie = false;
                EngineLoop.AfterUpdate += () => movie |= TeldaRel.MoviePlayer.MoviePlayerPlugin.PlayingPath != null;
                TitleContainer title;
                TitleTransitionController transition = TitleTests.StartTitleBehindTheCheck(out title);
                Assert.Equal(oldPlayerId, GameSingleton<LoginManager>.Instance.LoginPlayerId);
                title.OnStartButtonClicked();
                EngineLoop.RunUntil(() => transition.CurrentStep == "asset download confirm", 30);
                transition.GetComponentInChildren<AssetDownloadConfirmModalWindow>(true).OnYesClicked();
                EngineLoop.RunUntil(() => loadedScenes.Count == 2, 300);
                Assert.Equal(new[] { "TitleScene", "MainMenuScene" }, loadedScenes);
                Assert.Equal("main menu", transition.CurrentStep);
                Assert.False(movie);
                Assert.Empty(EngineLoop.Exceptions);
            }
            finally
            {
                TitleTests.DeleteAssetFolders();
                UnityEngine.SceneManagement.SceneManager.SceneLoader = null;
            }
        }
    }
}
