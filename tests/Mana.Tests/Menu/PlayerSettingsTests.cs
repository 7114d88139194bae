using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.MainMenu.Controller;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Tutorial;
using Mana.GameComponent;
using Mana.Model;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using Mana.Start;
using Mana.Tests.Services;
using MIDEFEN.Repository;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The main menu's option menu (the footer button): the player's info with the title change, the player's
    /// settings (volumes, notifications) and the language change, which starts the game again at PreProcess.
    /// </summary>
    public class PlayerSettingsTests : System.IDisposable
    {
        public PlayerSettingsTests()
        {
            MainMenuSceneTests.NewDevice();
        }

        public void Dispose()
        {
            MainMenuSceneTests.LeaveScene();
            SceneManager.SceneLoader = null;
            GameSingleton<LocalizationManager>.Instance.ChangeLanguage(_startLanguage);
            // Kept on the device: the title's login and the cache clear saved the preferences with the new language.
            PlayerPrefs.Save();
        }

        private uint _startLanguage;

        [Fact]
        public void OptionMenu_ChangesTheTitle_TheVolumeAndNotifications_TheLanguageRestartsAtPreProcess()
        {
            MenuScene.NewPlayer();
            // The master data's text of the OK button, in each language.
            ServerSession.GiveMasters(new TeldaRel.Transaction.Dao[] { new UILocalizationMaster(new System.Collections.ArrayList { MasterRows.Row(("ID", 1L)) }) });
            foreach (var (language, text) in new[] { (SystemLanguage.Japanese, "決定"), (SystemLanguage.English, "OK") })
            {
                var builder = new FlatBuffers.FlatBufferBuilder(64);
                var entry = UILocalizationTextMasterRawEntry.CreateUILocalizationTextMasterRawEntry(builder, 1, builder.CreateString("COMMON_BUTTON_NAME_OK").Value, builder.CreateString(text).Value);
                builder.Finish(UILocalizationTextMasterRaw.CreateUILocalizationTextMasterRaw(builder, UILocalizationTextMasterRaw.CreateEntriesVector(builder, new[] { entry })));
                ServerSession.GiveTexts(nameof(UILocalizationTextMaster), builder.SizedByteArray(), LocalizationManager.GetLanguageString(language));
            }
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            // The player has earned a second title, and won twice with the guardian.
            var tx = new StorableDaoTransaction();
            new UserTitleRepository().Store(new UserTitleModel(2, 2), tx);
            new UserBattleStatisticsRepository().Store(new UserBattleStatisticsModel(1, Mana.Tests.Battle.BattleMasterData.GuardianId, 3, 2), tx);
            ServerSession.Wait(tx.Commit());
            ServerSession.LoadPlayerData();
            _startLanguage = GameSingleton<LocalizationManager>.Instance.CurrentLanguageId;

            var scene = MainMenuSceneTests.Land();
            Assert.Equal("Default", MainMenuSceneTests.State(scene));
            var root = scene.transform.root;
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            MenuScene.Get<MainMenuFooterButton>(transition, "_mainMenuFooterButton").OnFooterButtonClicked();
            EngineLoop.RunFrames(10);
            Assert.Equal("OptionMenu", MainMenuSceneTests.State(scene));
            var options = MenuScene.Get<OptionMenuModalWindow>(transition, "_optionMenuModalWindow");

            // The player's info: the guardian's row shows its name, the other rows are hidden.
            options.OnPlayerInfoButtonClicked();
            var info = root.GetComponentsInChildren<PlayerInfoModalWindow>().Single();
            var names = MenuScene.Get<List<UnityEngine.UI.Text>>(info, "_guardianNameTextList");
            Assert.Equal(new[] { true, false, false }, names.Select(text => text.transform.parent.gameObject.activeSelf));
            Assert.Equal(new Mana.Repository.MasterData.GuardianRepository(Mana.MasterContextMap.Default).CreateById(Mana.Tests.Battle.BattleMasterData.GuardianId).Name, names[0].text);
            Assert.True(info.IsOpen);
            // The player's best rank (the first, G) under its name.
            Assert.Equal(new Mana.Repository.MasterData.RankRepository(Mana.MasterContextMap.Default).CreateById(Mana.Model.Config.DEFAULT_RANK_ID).RankName + "ランク", MenuScene.Get<UnityEngine.UI.Text>(info, "_maxRankText").text);

            // The title picker lists both titles. Yes with the current one still picked sends
            // nothing; the second title picked and confirmed is saved with the profile.
            info.OnChangePlayerTileNameButton();
            EngineLoop.RunFrames(5);
            var titles = root.GetComponentsInChildren<ChangeTitlePulldownModalWindow>().Single();
            var cells = titles.GetComponentsInChildren<RollItemListCell>(true);
            Assert.Equal(new uint[] { 1, 2 }, cells.Select(cell => cell.Id));
            titles.OnYesClicked();
            EngineLoop.RunFrames(30);
            Assert.Equal(0, SakashoServer.PendingAnswers);
            Assert.Equal(1u, new UserProfileRepository().CreateSingleOrDefault().TitleID);
            info.OnChangePlayerTileNameButton();
            titles = root.GetComponentsInChildren<ChangeTitlePulldownModalWindow>().Single(t => t.IsOpen);
            titles.GetComponentsInChildren<RollItemListCell>(true).Single(cell => cell.Id == 2).OnClick();
            titles.OnYesClicked();
            EngineLoop.RunFrames(30);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
            ServerSession.LoadPlayerData();
            Assert.Equal(2u, new UserProfileRepository().CreateSingleOrDefault().TitleID);

            // The settings: the music turned down to nothing shows its mute mark and is kept on the device; the
            // notifications turned off are kept too.
            options.OnPlayerSettingButtonClicked();
            var settings = root.GetComponentsInChildren<PlayerSettingModalWindow>().Single();
            MenuScene.Get<UnityEngine.UI.Slider>(settings, "_bgmVolumeSlider").value = 0f;
            Assert.True(MenuScene.Get<List<GameObject>>(settings, "_volumeMuteObject")[0].activeSelf);
            Assert.Equal(0f, new SoundVolumeModel().BgmCurrent);
            MenuScene.Get<ToggleButton>(settings, "_notificationToggleButton").ClickToggleButton();
            EngineLoop.RunFrames(30);
            Assert.False(PreferenceAccessor.PreferenceAccessor.Instance.GetBool(PlayerPreferenceKey.PushNotificationSettings.ToString(), true));

            // The language: the other one picked and confirmed, the game starts again at PreProcess.
            SceneManager.SceneLoader = name => Program.BuildScene(name);
            settings.OnChangeLanguageButton();
            var languages = root.GetComponentsInChildren<ChangeLanguagePulldownModalWindow>().Single();
            languages.GetComponentsInChildren<RollItemListCell>(true).Single(cell => cell.Id != _startLanguage).OnClick();
            languages.OnYesClicked();
            EngineLoop.RunFrames(5);
            root.GetComponentsInChildren<YesOrNoModalWindow>().Single(w => w.IsOpen).OnYesClicked();
            EngineLoop.RunFrames(5);
            Assert.NotEqual(_startLanguage, GameSingleton<LocalizationManager>.Instance.CurrentLanguageId);
            Assert.Equal("PreProcessScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Mana.Scene.PreProcessManager>());
            // The title's support window clears the device's cache (its raw assets with it).
            Mana.GameComponent.Title.Container.TitleContainer title;
            var titleTransition = Mana.Tests.Framework.TitleTests.StartTitleBehindTheCheck(out title);
            title.OnSupportButtonClicked();
            MenuScene.Get<UnityEngine.UI.Button>(titleTransition.GetComponentInChildren<Mana.GameComponent.Title.Modal.TitleSupportModalWindow>(true), "_deleteCacheButton").onClick.Invoke();
            titleTransition.GetComponentInChildren<Mana.GameComponent.Title.Modal.DeleteCacheConfirmModalWindow>(true).OnYesClicked();
            EngineLoop.RunFrames(5);
            Assert.False(System.IO.Directory.Exists(TeldaRel.RawAsset.RawAssetSettings.StorageFolder));
            // The title's master data step after the restart fetches the raw assets again and reads the master data's texts in the new language.
            ServerSession.Wait(GameSingleton<Mana.Framework.Login.LoginManager>.Instance.ExecuteStartup(GameSingleton<GlobalNotifierManager>.Instance.LoadingProgressReporter));
            Assert.Equal(GameSingleton<LocalizationManager>.Instance.IsJapanese() ? "決定" : "OK", GameSingleton<LocalizationManager>.Instance.GetText("COMMON_BUTTON_NAME_OK"));
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
        }

        [Fact]
        public void OptionMenu_PlatformAchievements_ASignInThatFails_ShowsTheError_AndKeepsNoSignIn()
        {
            MenuScene.NewPlayer();
            MainMenuSceneTests.LoadMenuMasters();
            GameSingleton<TutorialManager>.Instance.CompleteTutorial(TutorialManager.TutorialKey.HeadsUp, string.Empty, true);
            _startLanguage = GameSingleton<LocalizationManager>.Instance.CurrentLanguageId;
            var scene = MainMenuSceneTests.Land();
            var transition = MenuScene.Get<MainMenuTransitionController>(scene, "_transitionController");
            MenuScene.Get<MainMenuFooterButton>(transition, "_mainMenuFooterButton").OnFooterButtonClicked();
            EngineLoop.RunFrames(10);

            // The platform's achievements: no platform signs the player in here, so the error shows and the device
            // does not keep the player as signed in.
            MenuScene.Get<OptionMenuModalWindow>(transition, "_optionMenuModalWindow").OnPlatformClicked();
            EngineLoop.RunFrames(5);
            Assert.Contains(scene.transform.root.GetComponentsInChildren<CommonModalWindow>(), window => window.IsOpen);
            Assert.False(PreferenceAccessor.PreferenceAccessor.Instance.GetBool(PlayerPreferenceKey.PlatformSignedIn.ToString(), false));
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions));
        }
    }
}
