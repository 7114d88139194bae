// The casual scene's file (CasualScene): the deck screens it picks a deck on (as the deck scene holds them) and its
// modal window list, the matching windows among them. Art stays blank.
using System;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Matching;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The windows the casual scene's modal window manager holds, each prefab named as its class.</summary>
        private static readonly Type[] s_casualWindows =
        {
            typeof(ConfirmDeckModalWindow), typeof(DeckBanCardListModalWindow), typeof(CardDetailModalWindow), typeof(GuardianDetailModalWindow),
            typeof(SkillDetailModalWindow), typeof(CommonModalWindow), typeof(CommonMatchingModalWindow), typeof(PrivateMatchingModalWindow),
        };

        private static void Casual(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            _DeckScreens(wiring);
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => s_casualWindows.Select(type => wiring.BuildPrefab(type)).ToList());
        }
    }
}
