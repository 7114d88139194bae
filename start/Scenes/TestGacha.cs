// The card opening test scene's file (TestGachaRoot, its debug menu plays the opening of a card of the rarity typed):
// the card shown after the draw's movie, as the gacha scene holds it.
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void TestGacha(SceneWiring wiring, GameObject root)
        {
            _GachaCardOpening(wiring);
        }
    }
}
