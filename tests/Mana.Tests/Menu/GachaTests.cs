using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.Library.Animation;
using Mana.Service.TextData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using System.Linq;
using Mana.GameComponent.Common;
using Mana.Model.SceneParameter;
using Mana.Start;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The gacha scene's name input (the tutorial's first gacha asks the player's name): what the window refuses and
    /// what it hands on.
    /// </summary>
    public class GachaTests
    {
        [Fact]
        public void NameInput_EmptyAndNgNamesAreRefused_AValidNameIsHandedOn()
        {
            // The tutorial's step that opens the gacha scene to name the player.
            MenuScene.NewPlayer();
            GachaSceneTests.GachaMaster(3);
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name => Program.BuildScene(name);
            var param = new GachaSceneParam();
            param.SetTutorialStep(3);
            Program.UseResources();
            SceneSwitcher.SwitchScene(Scenes.Gacha, param);
            UnityEngine.SceneManagement.SceneManager.SceneLoader = null;
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<PlayerNameInputModalWindow>() != null && UnityEngine.Object.FindObjectOfType<PlayerNameInputModalWindow>().IsOpen, 60);
            Assert.True(EngineLoop.Exceptions.Count == 0, string.Join("\n", EngineLoop.Exceptions.Select(e => e.ToString())));
            var window = UnityEngine.Object.FindObjectOfType<PlayerNameInputModalWindow>();
            var input = MenuScene.Get<InputField>(window, "_inputField");
            var alert = MenuScene.Get<Text>(window, "_alertText");
            var ok = MenuScene.Get<PatternButton>(window, "okButton").GetComponent<UIGameButton>();
            string handedOn = null;
            window.onOkClicked += name => handedOn = name;
            EngineLoop.RunFrames(3);
            Assert.True(input.isFocused);

            // An empty name (here: only spaces) is refused: the alert shows, OK is off and does nothing.
            input.text = "   ";
            input.onEndEdit.Invoke(input.text);
            Assert.Equal(GameSingleton<LocalizationManager>.Instance.GetText("TUTORIAL_MODAL_PLAYER_NAME_INPUT_EMPTY_ERROR"), alert.text);
            Assert.False(ok.interactable);
            window.OnOkClicked();
            Assert.Null(handedOn);

            // A name holding an NG word is refused the same way.
            input.text = "BadWord99";
            input.onEndEdit.Invoke(input.text);
            Assert.Equal(GameSingleton<LocalizationManager>.Instance.GetText("TUTORIAL_MODAL_PLAYER_NAME_INPUT_ALERT_NGWORD"), alert.text);
            window.OnOkClicked();
            Assert.Null(handedOn);

            // A good name clears the alert, turns OK on, and OK hands it on.
            input.text = "Mana";
            input.onEndEdit.Invoke(input.text);
            Assert.Equal(string.Empty, alert.text);
            Assert.True(ok.interactable);
            Assert.False(input.isFocused);
            window.OnOkClicked();
            Assert.Equal("Mana", handedOn);

            // The name's confirm opens; its OK saves the name with the player's profile on the server.
            EngineLoop.RunFrames(3);
            var confirm = UnityEngine.Object.FindObjectOfType<PlayerNameConfirmModalWindow>();
            Assert.True(confirm.IsOpen);
            confirm.OnOkClicked();
            EngineLoop.RunFrames(5);
            Mana.Tests.Services.ServerSession.LoadPlayerData();
            Assert.Equal("Mana", new Mana.Repository.PlayerData.UserProfileRepository().CreateSingleOrDefault().UserName);
        }

        [Fact]
        public void NameInput_CharactersTheFontLacks_AreDroppedAsTyped()
        {
            var unicode = new SupportedUnicodeService();
            Assert.True(unicode.Validate("マナ Mana 123"));
            Assert.False(unicode.Validate("\U0001F600"));
            Assert.False(unicode.Validate("a\nb"));
        }
    }
}
