using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI.Modal;
using Mana.Library.Animation;
using Mana.Service.TextData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Mana.Tests.Menu
{
    /// <summary>
    /// The gacha scene's name input (the tutorial's first gacha asks the player's name): what the window refuses and
    /// what it hands on.
    /// </summary>
    public class GachaTests
    {
        private static PlayerNameInputModalWindow NameWindow(out InputField input, out Text alert, out UIGameButton ok)
        {
            var window = MenuScene.Window<PlayerNameInputModalWindow>("PlayerNameInputModalWindow");
            input = new GameObject("InputField").AddComponent<InputField>();
            alert = new GameObject("Alert").AddComponent<Text>();
            var okObject = new GameObject("OkButton");
            ok = okObject.AddComponent<UIGameButton>();
            okObject.AddComponent<AnimatorHandler>();
            var pattern = okObject.AddComponent<PatternButton>();
            MenuScene.Set(window, "_inputField", input);
            MenuScene.Set(window, "_playerNameText", new GameObject("Name").AddComponent<Text>());
            MenuScene.Set(window, "_alertText", alert);
            MenuScene.Set(window, "okButton", pattern);
            window.Initialize();
            return window;
        }

        [Fact]
        public void NameInput_EmptyAndNgNamesAreRefused_AValidNameIsHandedOn()
        {
            EngineLoop.Reset();
            MenuScene.UseResources();
            var ngWords = new NgWordService();
            ngWords.LoadNgWord(null);
            var window = NameWindow(out var input, out var alert, out var ok);
            string handedOn = null;
            window.onOkClicked += name => handedOn = name;
            window.Show("Player", ngWords);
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
