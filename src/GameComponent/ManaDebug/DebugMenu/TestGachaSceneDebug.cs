/*
 * Debug menu for a gacha test scene: besides closing the window and toggling the FPS display, it
 * takes a rarity as text and has the TestGachaRoot on the same object play with it.
 */
namespace Mana.GameComponent.ManaDebug.DebugMenu {
    using Mana.Scene;
    using UnityEngine;

    public class TestGachaSceneDebug : SceneDebug {
        public TestGachaSceneDebug() {}

        protected override void SetupDebugData() {
        }

        protected override void SetupDebugMenu() {
            AddLabel("共通メニュー");
            AddButton("Close", () => SwitchDebugWindow(false));
            AddButton("FPS表示\nON/OFF", () => { SHOW_FPS = !SHOW_FPS; SwitchDebugWindow(false); });

            AddLabel("アニメーションメニュー");
            AddInputField("Rarity(1-6)", (input) => { _PlayAnimation(input); SwitchDebugWindow(false); }, string.Empty);
        }

        private void _PlayAnimation(string rarity)
        {
            TestGachaRoot rootComponent = GetComponent<TestGachaRoot>();
            int rarityValue = int.Parse(rarity);
            bool rankupEffect = false;
            // Values of 6 or more play as rarity 5 with the rank-up effect, so input 6 sets
            // CardRarity 5 and RankupEffect true; non-numeric input makes int.Parse throw.
            if (rarityValue >= 6)
            {
                rankupEffect = true;
                rarityValue = 5;
            }

            rootComponent.CardRarity = rarityValue;
            rootComponent.RankupEffect = rankupEffect;
            rootComponent.Play();
        }
    }
}
