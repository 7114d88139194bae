// The card break and create toast test scene's file (TestDustEffectRoot): its modal windows.
using System.Collections.Generic;
using Mana.GameComponent.Deck.UI.Modal;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void TestDustEffect(SceneWiring wiring, GameObject root)
        {
            wiring.Override("ModalWindowManager._modalWindowPrefabList", owner => new List<GameObject>
            {
                wiring.BuildPrefab(typeof(CardListBreakToastWindow)),
                wiring.BuildPrefab(typeof(CardListCreateToastWindow)),
            });
        }
    }
}
